using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace A
{
    partial class AnnotationListForm
    {
        private IContainer components;
        private Button closeButton;
        private ListView annotationListView;
        private Button playButton;
        private Button stopButton;
        private ToolStrip toolStrip;
        private ToolStripButton editToolButton;
        private ToolStripButton deleteToolButton;
        private ContextMenuStrip contextMenu;
        private ToolStripMenuItem editMenuItem;
        private ToolStripMenuItem deleteMenuItem;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnnotationListForm));
            this.closeButton = new System.Windows.Forms.Button();
            this.annotationListView = new System.Windows.Forms.ListView();
            this.playButton = new System.Windows.Forms.Button();
            this.stopButton = new System.Windows.Forms.Button();
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.editToolButton = new System.Windows.Forms.ToolStripButton();
            this.deleteToolButton = new System.Windows.Forms.ToolStripButton();
            this.contextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.editMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip.SuspendLayout();
            this.contextMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // closeButton
            // 
            this.closeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.closeButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.closeButton.Location = new System.Drawing.Point(357, 211);
            this.closeButton.Name = TH.NV(955);
            this.closeButton.Size = new System.Drawing.Size(75, 23);
            this.closeButton.TabIndex = 3;
            this.closeButton.Text = TH.NV(966);
            this.closeButton.UseVisualStyleBackColor = true;
            this.closeButton.Click += new System.EventHandler(this.OnCloseClick);
            // 
            // annotationListView
            // 
            this.annotationListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.annotationListView.ContextMenuStrip = this.contextMenu;
            this.annotationListView.FullRowSelect = true;
            this.annotationListView.Location = new System.Drawing.Point(12, 41);
            this.annotationListView.Name = TH.NV(35163);
            this.annotationListView.Size = new System.Drawing.Size(420, 164);
            this.annotationListView.TabIndex = 0;
            this.annotationListView.UseCompatibleStateImageBehavior = false;
            this.annotationListView.View = System.Windows.Forms.View.Details;
            this.annotationListView.SelectedIndexChanged += new System.EventHandler(this.OnListSelectionChanged);
            this.annotationListView.DoubleClick += new System.EventHandler(this.OnListDoubleClick);
            // 
            // playButton
            // 
            this.playButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.playButton.Image = ((System.Drawing.Image)(resources.GetObject(TH.NV(35200))));
            this.playButton.Location = new System.Drawing.Point(45, 211);
            this.playButton.Name = TH.NV(35227);
            this.playButton.Size = new System.Drawing.Size(32, 26);
            this.playButton.TabIndex = 2;
            this.playButton.UseVisualStyleBackColor = true;
            this.playButton.Click += new System.EventHandler(this.OnPlayClick);
            // 
            // stopButton
            // 
            this.stopButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.stopButton.Image = ((System.Drawing.Image)(resources.GetObject(TH.NV(35242))));
            this.stopButton.Location = new System.Drawing.Point(12, 211);
            this.stopButton.Name = TH.NV(35269);
            this.stopButton.Size = new System.Drawing.Size(31, 26);
            this.stopButton.TabIndex = 1;
            this.stopButton.UseVisualStyleBackColor = true;
            this.stopButton.Click += new System.EventHandler(this.OnStopClick);
            // 
            // toolStrip
            // 
            this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.editToolButton,
            this.deleteToolButton});
            this.toolStrip.Location = new System.Drawing.Point(0, 0);
            this.toolStrip.Name = TH.NV(35284);
            this.toolStrip.Padding = new System.Windows.Forms.Padding(10, 0, 1, 0);
            this.toolStrip.Size = new System.Drawing.Size(444, 25);
            this.toolStrip.TabIndex = 4;
            this.toolStrip.Text = TH.NV(29991);
            // 
            // editToolButton
            // 
            this.editToolButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.editToolButton.Enabled = false;
            this.editToolButton.Image = ((System.Drawing.Image)(resources.GetObject(TH.NV(35323))));
            this.editToolButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.editToolButton.Name = TH.NV(35350);
            this.editToolButton.Size = new System.Drawing.Size(23, 22);
            this.editToolButton.Text = TH.NV(35365);
            this.editToolButton.Click += new System.EventHandler(this.OnEditToolClick);
            // 
            // deleteToolButton
            // 
            this.deleteToolButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.deleteToolButton.Enabled = false;
            this.deleteToolButton.Image = ((System.Drawing.Image)(resources.GetObject(TH.NV(35396))));
            this.deleteToolButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.deleteToolButton.Name = TH.NV(35427);
            this.deleteToolButton.Size = new System.Drawing.Size(23, 22);
            this.deleteToolButton.Text = TH.NV(35446);
            this.deleteToolButton.Click += new System.EventHandler(this.OnDeleteToolClick);
            // 
            // contextMenu
            // 
            this.contextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.editMenuItem,
            this.deleteMenuItem});
            this.contextMenu.Name = TH.NV(19228);
            this.contextMenu.Size = new System.Drawing.Size(153, 70);
            this.contextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.OnContextMenuOpening);
            // 
            // editMenuItem
            // 
            this.editMenuItem.Name = TH.NV(35481);
            this.editMenuItem.Size = new System.Drawing.Size(152, 22);
            this.editMenuItem.Text = TH.NV(35524);
            this.editMenuItem.Click += new System.EventHandler(this.OnEditMenuClick);
            // 
            // deleteMenuItem
            // 
            this.deleteMenuItem.Name = TH.NV(35535);
            this.deleteMenuItem.Size = new System.Drawing.Size(152, 22);
            this.deleteMenuItem.Text = TH.NV(35582);
            this.deleteMenuItem.Click += new System.EventHandler(this.OnDeleteMenuClick);
            // 
            // AnnotationListForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(444, 246);
            this.Controls.Add(this.toolStrip);
            this.Controls.Add(this.playButton);
            this.Controls.Add(this.stopButton);
            this.Controls.Add(this.annotationListView);
            this.Controls.Add(this.closeButton);
            this.FormBorderStyle = ((System.Windows.Forms.FormBorderStyle)(System.Windows.Forms.FormBorderStyle.SizableToolWindow));
            this.MinimumSize = new System.Drawing.Size(400, 240);
            this.Name = TH.NV(35597);
            this.ShowIcon = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = TH.NV(35638);
            this.Deactivate += new System.EventHandler(this.OnFormDeactivate);
            this.Load += new System.EventHandler(this.OnFormLoad);
            this.Activated += new System.EventHandler(this.OnFormActivated);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.OnFormClosed);
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.contextMenu.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
