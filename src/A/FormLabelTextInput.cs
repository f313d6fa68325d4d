/*
 * A modal edit dialog for an annotation item: on Load it copies the item's label, details, start
 * and end times into a text box pair and two rows of hour, minute and second spinners. The edited
 * values are read back through the read-only properties, which rebuild each TimeSpan from the
 * spinners. The item passed in is only read here and never written. OK and Cancel close the dialog
 * through their DialogResult settings.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZalriDor.TimeMorph.Trackview;

namespace A
{
	/// <summary>
	/// Dialog for editing the label, details and time span of an annotation item.
	/// </summary>
	public sealed class FormLabelTextInput : Form
	{
		/// <summary>
		/// Kept from the constructor until Load reads it, so it must not be null by the time the
		/// form is shown.
		/// </summary>
		private AnnotationItem item;
		
		#pragma warning disable 0108, 0169
		private IContainer components;
		private Button buttonOK;
		private Button buttonCancel;
		private TextBox textBoxName;
		private Label LabelName;
		private Label Label2;
		private TextBox textBoxDetails;
		private Label Label1;
		private NumericUpDown numericUpDownSeconds1;
		private NumericUpDown numericUpDownHours2;
		private NumericUpDown numericUpDownMins2;
		private NumericUpDown numericUpDownMins1;
		private NumericUpDown numericUpDownHours1;
		private NumericUpDown numericUpDownSecs2;
		private Label label3;
		private System.Windows.Forms.GroupBox groupBox1;
		#pragma warning restore 0108, 0169
        #region Constructors
		public FormLabelTextInput(AnnotationItem item)
		{
			// Must run before anything touches the controls, because they are only created there.
			this.InitializeComponent();
			this.item = item;
		}
        #endregion Constructors
        #region Public Properties
		/// <summary>
		/// Label.
		/// </summary>
		public string LabelText
		{
			get { return this.textBoxName.Text; }
		}
		public string LabelDetails
		{
			get { return this.textBoxDetails.Text; }
		}
		public TimeSpan TimeStart
		{
			get
			{
				// Spinner values are combined in decimal and converted once, so 1 h, 2 min and 3.5
				// s give 3600 + 120 + 3.5 = 3723.5 seconds.
				double seconds = (double) ( ( this.numericUpDownHours1.Value * (decimal) 3600 ) +
						( this.numericUpDownMins1.Value * (decimal) 60 ) + 
						this.numericUpDownSeconds1.Value );

				return ( TimeSpan.FromSeconds( seconds ) );
			}
		}
		public TimeSpan TimeEnd
		{
			get
			{
				double seconds = (double) ( ( this.numericUpDownHours2.Value * (decimal) 3600 ) +
						( this.numericUpDownMins2.Value * (decimal) 60 ) + 
						this.numericUpDownSecs2.Value );
				
				return ( TimeSpan.FromSeconds( seconds ) );
			}
		}
        #endregion Public Properties
        #region Private Event Handlers
		private void FormLabelTextInput_Load( object sender, EventArgs e )
		{
            this.textBoxName.Text = this.item.LabelText;
            this.textBoxDetails.Text = this.item.LabelDetails;

            // Hours is only the hour component of the TimeSpan, so any whole days in the span are
            // not carried into the spinner.
            this.numericUpDownHours1.Value = this.item.Time.Hours;
            this.numericUpDownMins1.Value = this.item.Time.Minutes;
			// Seconds and milliseconds are merged into one value, so 12 s 340 ms gives 12.34; the
			// control rounds it to two decimal places for display only.
			double seconds = this.item.Time.Seconds + (double)this.item.Time.Milliseconds/1000;
			this.numericUpDownSeconds1.Value = (decimal) seconds;

			this.numericUpDownHours2.Value = this.item.TimeEnd.Hours;
            this.numericUpDownMins2.Value = this.item.TimeEnd.Minutes;
			double seconds2 = this.item.TimeEnd.Seconds + (double)this.item.TimeEnd.Milliseconds/1000;
			this.numericUpDownSecs2.Value = (decimal) seconds2;
		}
		/// <summary>
		/// Closing with OK comes from the button's DialogResult, not from this handler.
		/// </summary>
		private void ButtonOKClick( object sender, EventArgs e )
		{
		}
        #endregion Private Event Handlers
        #region Private Methods
		#region Windows Form Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose( bool disposing )
		{
			// Owned components are released only on an explicit dispose, not during finalization.
			if ( disposing )
			{
				if (this.components != null)
				{
					this.components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		void InitializeComponent()
		{
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonOK = new System.Windows.Forms.Button();
			this.textBoxName = new System.Windows.Forms.TextBox();
			this.LabelName = new System.Windows.Forms.Label();
			this.Label2 = new System.Windows.Forms.Label();
			this.textBoxDetails = new System.Windows.Forms.TextBox();
			this.Label1 = new System.Windows.Forms.Label();
			this.numericUpDownHours1 = new System.Windows.Forms.NumericUpDown();
			this.numericUpDownMins1 = new System.Windows.Forms.NumericUpDown();
			this.numericUpDownSeconds1 = new System.Windows.Forms.NumericUpDown();
			this.numericUpDownSecs2 = new System.Windows.Forms.NumericUpDown();
			this.numericUpDownMins2 = new System.Windows.Forms.NumericUpDown();
			this.numericUpDownHours2 = new System.Windows.Forms.NumericUpDown();
			this.label3 = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownHours1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownMins1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownSeconds1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownSecs2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownMins2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownHours2)).BeginInit();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(267, 250);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.TabIndex = 4;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// buttonOK
			// 
			this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(186, 250);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(75, 23);
			this.buttonOK.TabIndex = 3;
			this.buttonOK.Text = "OK";
			this.buttonOK.UseVisualStyleBackColor = true;
			this.buttonOK.Click += new System.EventHandler(this.ButtonOKClick);
			// 
			// textBoxName
			// 
			this.textBoxName.Location = new System.Drawing.Point(100, 22);
			this.textBoxName.Name = "textBoxName";
			this.textBoxName.Size = new System.Drawing.Size(242, 20);
			this.textBoxName.TabIndex = 0;
			// 
			// LabelName
			// 
			this.LabelName.AutoSize = true;
			this.LabelName.Location = new System.Drawing.Point(12, 25);
			this.LabelName.Name = "LabelName";
			this.LabelName.Size = new System.Drawing.Size(38, 13);
			this.LabelName.TabIndex = 3;
			this.LabelName.Text = "Label";
			// 
			// Label2
			// 
			this.Label2.AutoSize = true;
			this.Label2.Location = new System.Drawing.Point(12, 56);
			this.Label2.Name = "Label2";
			this.Label2.Size = new System.Drawing.Size(63, 13);
			this.Label2.TabIndex = 4;
			this.Label2.Text = "Label Details:";
			// 
			// textBoxDetails
			// 
			this.textBoxDetails.Location = new System.Drawing.Point(100, 53);
			this.textBoxDetails.Multiline = true;
			this.textBoxDetails.Name = "textBoxDetails";
			this.textBoxDetails.Size = new System.Drawing.Size(242, 89);
			this.textBoxDetails.TabIndex = 1;
			// 
			// Label1
			// 
			this.Label1.AutoSize = true;
			this.Label1.Location = new System.Drawing.Point(6, 21);
			this.Label1.Name = "Label1";
			this.Label1.Size = new System.Drawing.Size(71, 13);
			this.Label1.TabIndex = 6;
			this.Label1.Text = "Time Started:";
			// 
			// numericUpDownHours1
			// 
			this.numericUpDownHours1.Location = new System.Drawing.Point(88, 19);
			this.numericUpDownHours1.Name = "numericUpDownHours1";
			this.numericUpDownHours1.Size = new System.Drawing.Size(44, 20);
			this.numericUpDownHours1.TabIndex = 0;
			// 
			// numericUpDownMins1
			// 
			this.numericUpDownMins1.Location = new System.Drawing.Point(138, 19);
			this.numericUpDownMins1.Maximum = new decimal(new int[] {
									59,
									0,
									0,
									0});
			this.numericUpDownMins1.Name = "numericUpDownMins1";
			this.numericUpDownMins1.Size = new System.Drawing.Size(41, 20);
			this.numericUpDownMins1.TabIndex = 1;
			// 
			// numericUpDownSeconds1
			// 
			this.numericUpDownSeconds1.DecimalPlaces = 2;
			this.numericUpDownSeconds1.Increment = new decimal(new int[] {
									1,
									0,
									0,
									131072});
			this.numericUpDownSeconds1.Location = new System.Drawing.Point(185, 19);
			this.numericUpDownSeconds1.Maximum = new decimal(new int[] {
									5999,
									0,
									0,
									131072});
			this.numericUpDownSeconds1.Name = "numericUpDownSeconds1";
			this.numericUpDownSeconds1.Size = new System.Drawing.Size(48, 20);
			this.numericUpDownSeconds1.TabIndex = 2;
			// 
			// numericUpDownSecs2
			// 
			this.numericUpDownSecs2.DecimalPlaces = 2;
			this.numericUpDownSecs2.Increment = new decimal(new int[] {
									1,
									0,
									0,
									131072});
			this.numericUpDownSecs2.Location = new System.Drawing.Point(185, 44);
			this.numericUpDownSecs2.Maximum = new decimal(new int[] {
									5999,
									0,
									0,
									131072});
			this.numericUpDownSecs2.Name = "numericUpDownSecs2";
			this.numericUpDownSecs2.Size = new System.Drawing.Size(48, 20);
			this.numericUpDownSecs2.TabIndex = 5;
			// 
			// numericUpDownMins2
			// 
			this.numericUpDownMins2.Location = new System.Drawing.Point(138, 44);
			this.numericUpDownMins2.Maximum = new decimal(new int[] {
									59,
									0,
									0,
									0});
			this.numericUpDownMins2.Name = "numericUpDownMins2";
			this.numericUpDownMins2.Size = new System.Drawing.Size(41, 20);
			this.numericUpDownMins2.TabIndex = 4;
			// 
			// numericUpDownHours2
			// 
			this.numericUpDownHours2.Location = new System.Drawing.Point(88, 44);
			this.numericUpDownHours2.Name = "numericUpDownHours2";
			this.numericUpDownHours2.Size = new System.Drawing.Size(44, 20);
			this.numericUpDownHours2.TabIndex = 3;
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(6, 46);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(68, 13);
			this.label3.TabIndex = 10;
			this.label3.Text = "Time Ended:";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.Label1);
			this.groupBox1.Controls.Add(this.numericUpDownSecs2);
			this.groupBox1.Controls.Add(this.numericUpDownHours1);
			this.groupBox1.Controls.Add(this.numericUpDownMins2);
			this.groupBox1.Controls.Add(this.numericUpDownMins1);
			this.groupBox1.Controls.Add(this.numericUpDownHours2);
			this.groupBox1.Controls.Add(this.numericUpDownSeconds1);
			this.groupBox1.Controls.Add(this.label3);
			this.groupBox1.Location = new System.Drawing.Point(12, 155);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(330, 77);
			this.groupBox1.TabIndex = 2;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Annotation Time";
			// 
			// FormLabelTextInput
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(354, 285);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.textBoxDetails);
			this.Controls.Add(this.Label2);
			this.Controls.Add(this.LabelName);
			this.Controls.Add(this.textBoxName);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormLabelTextInput";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Edit Item";
			this.Load += new System.EventHandler(this.FormLabelTextInput_Load);
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownHours1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownMins1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownSeconds1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownSecs2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownMins2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownHours2)).EndInit();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
        #endregion Private Methods
	}
}
