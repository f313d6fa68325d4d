/*
 * Draws a strip of time-ranged annotations for the current recording, and lets the user add,
 * select, drag, edit and remove them with the mouse and a context menu. The annotations live in
 * the playlist returned by UpdateDispatcher's current-recording request. This control keeps only
 * the selected item, the handle being dragged and a copy of the list sorted with
 * AnnotationItemComparer. Other parts of the program reach it through hub events it attaches to at
 * construction and detaches from in Dispose. After an edit it usually rebuilds the sorted copy,
 * which also lays out label widths, and raises waveform-refresh and dirty notifications.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Collections.Generic;

using ZalriDor.TimeMorph;
using VoiceAgain;
using ZalriDor.TimeMorph.Trackview;

namespace A
{
	public sealed class AnnotationPanel : Control
	{
		public AnnotationPanel()
		{
			InitializeComponent();
			sortedItems = new List<AnnotationItem>();
			// The hub is reached through a static Instance, so its handler lists outlive this
			// control; Dispose must detach these handlers.
			Subscribe(true);
		}

		/// <summary>
		/// Attaches (or detaches) the strip's handlers to the hub.
		/// </summary>
		void Subscribe(bool attach)
		{
			UpdateDispatcher hub = UpdateDispatcher.Instance;
			if (attach)
			{
				hub.AddAnnotationRequested += AddAnnotation;
				hub.AnnotationAtRequested += HasAnnotationAt;
				hub.RemoveSelectedAnnotationRequested += RemoveSelected;
				hub.EditSelectedAnnotationRequested += EditSelected;
				hub.ShowAnnotationListRequested += ShowList;
				hub.SelectedAnnotationRequested += GetSelected;
				hub.PreviousAnnotationRequested += FindPrevious;
				hub.NextAnnotationRequested += FindNext;
			}
			else
			{
				hub.AddAnnotationRequested -= AddAnnotation;
				hub.AnnotationAtRequested -= HasAnnotationAt;
				hub.RemoveSelectedAnnotationRequested -= RemoveSelected;
				hub.EditSelectedAnnotationRequested -= EditSelected;
				hub.ShowAnnotationListRequested -= ShowList;
				hub.SelectedAnnotationRequested -= GetSelected;
				hub.PreviousAnnotationRequested -= FindPrevious;
				hub.NextAnnotationRequested -= FindNext;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				Subscribe(false);
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		bool AddAnnotation(System.TimeSpan start, System.TimeSpan end)
		{
			return InsertAnnotation(start,end);
		}

		bool HasAnnotationAt(TimeSpan time)
		{
			return IsAnnotationAt(time);
		}

		/// <summary>
		/// Reports true whenever a selection existed, whatever RemoveAnnotation itself returns.
		/// </summary>
		bool RemoveSelected() 
		{
			bool removed= false;
			
			if(selectedItem!= null) {
				RemoveAnnotation(selectedItem);
				removed=true;
			}

			return removed;
		}

		void EditSelected() 
		{
			EditCaption();
		}

		void ShowList() 
		{
			ShowListWindow();
		}

		AnnotationItem GetSelected() 
		{
			return selectedItem;
		}

		/// <summary>
		/// Walks sortedItems from the end and returns the first item whose end lies strictly before
		/// time. With [A 1–2s, B 3–4s] and time 3.5s, B's end of 4s fails the test and A's end of
		/// 2s passes, so A is returned. Returns null if nothing qualifies.
		/// </summary>
		AnnotationItem FindPrevious(TimeSpan time) 
		{
			AnnotationItem result;
			result=null;

			for(int x=sortedItems.Count-1; x>=0; x--) {
				if(sortedItems[x].TimeEnd < time) {
					result=sortedItems[x];
					break;
				}
			}

			return result;
		}

		/// <summary>
		/// Returns the first item in sortedItems order whose start is strictly after time; an item
		/// starting exactly at time is not returned.
		/// </summary>
		AnnotationItem FindNext(TimeSpan time) 
		{
			AnnotationItem result=null;

			for(int x=0; x<sortedItems.Count; x++) {
				if(sortedItems[x].Time > time) {
					result=sortedItems[x];
					break;
				}
			}

			return result;
		}

		/// <summary>
		/// Clears Selected on every annotation in the playlist, not only on selectedItem, so flags
		/// left set elsewhere are reset too.
		/// </summary>
		public void DeselectAll() 
		{
			PlaylistHolder playlist=UpdateDispatcher.Instance.RaiseCurrentRecordingRequested();

			if(playlist!=null) {
				foreach(AnnotationItem item in playlist.Annotations) {
					item.Selected=false;
				}
			}

			selectedItem=null;
		}

		public void Redraw() 
		{
			RebuildSortedList();
			Refresh();
		}

		/// <summary>
		/// Refuses a second annotation whose start falls within IsAnnotationAt's tolerance of an
		/// existing start. The new index is the largest index plus one, so the first annotation
		/// gets 1.
		/// </summary>
		public bool InsertAnnotation(TimeSpan start, TimeSpan end) 
		{
			bool result=false;

			if(!IsAnnotationAt(start)) {
				int index=GetMaxIndex()+1;

				AnnotationItem item = new AnnotationItem(index,start,end);

				PlaylistHolder playlist=UpdateDispatcher.Instance.RaiseCurrentRecordingRequested();

				// Without a playlist the item is dropped, but the notifications below still fire
				// and true is returned.
				if(playlist!=null)
					playlist.Annotations.Add(item);

				RebuildSortedList();
				UpdateDispatcher.Instance.RaiseAnnotationsChanged();
				UpdateDispatcher.Instance.RaiseWaveformRefreshRequested();
				UpdateDispatcher.Instance.RaiseDirtyChanged(true);
				result=true;
			}

			return result;
		}

		/// <summary>
		/// Only start times are compared, with a tolerance of 0.02 ms (200 ticks), so overlapping
		/// ranges with different starts are allowed.
		/// </summary>
		public bool IsAnnotationAt(TimeSpan time) 
		{
			bool result=false;

			PlaylistHolder playlist = UpdateDispatcher.Instance.RaiseCurrentRecordingRequested();

			if(playlist!=null) {
				foreach(AnnotationItem item in playlist.Annotations) {
					TimeSpan diff=item.Time-time;
					double diffMs=diff.TotalMilliseconds;

					if(System.Math.Abs(diffMs)<0.02) {
						result=true;
					}
				}
			}

			return result;
		}

		public bool RemoveAnnotation(AnnotationItem annotation) 
		{
			bool result=false;

			PlaylistHolder playlist = UpdateDispatcher.Instance.RaiseCurrentRecordingRequested();

			// Matches on Index rather than on reference, and stops right after Remove so
			// enumeration does not continue over the modified collection.
			foreach(AnnotationItem item in playlist.Annotations) {
				if(item.Index == annotation.Index) {
					playlist.Annotations.Remove(item);
					result=true;
					selectedItem=null;
					RebuildSortedList();
					UpdateDispatcher.Instance.RaiseAnnotationsChanged();
					UpdateDispatcher.Instance.RaiseWaveformRefreshRequested();
					UpdateDispatcher.Instance.RaiseDirtyChanged(true);
					break;
				}
			}

			return result;
		}

		public AnnotationItem FindAnnotationAt(Point point) 
		{
			AnnotationItem result=null;

			PlaylistHolder playlist = UpdateDispatcher.Instance.RaiseCurrentRecordingRequested();

			if(playlist!=null) {
				// Searches from the end because the last annotations are painted on top;
				// OnMouseDownHandler moves the selected item to the end for this reason.
				for(int y=playlist.Annotations.Count-1; y>=0; y--) {
					AnnotationItem item = playlist.Annotations[y];

					// Any result other than HitZone.NV counts as a hit.
					if(item.HitTest(point)!=HitZone.NV) {
						result=item;
						break;
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Yields 0 when there is no playlist or no annotations.
		/// </summary>
		int GetMaxIndex() 
		{
			int result=0;

			PlaylistHolder playlist = UpdateDispatcher.Instance.RaiseCurrentRecordingRequested();

			if(playlist!=null) {
				foreach(AnnotationItem item in playlist.Annotations) {
					if(result<item.Index)
						result=item.Index;
				}
			}

			return result;
		}

		protected override void OnPaint(PaintEventArgs pe) 
		{
			// Markers come first, then the border lines, and the timeline selection is drawn last
			// so it overlays everything.
			base.OnPaint (pe);

			DrawAnnotations(pe.Graphics);

			pe.Graphics.DrawLine(SystemPens.ControlLightLight, 0, 0, Width, 0);
			pe.Graphics.DrawLine(SystemPens.ControlDark, 0, Height-1, Width, Height-1);
			pe.Graphics.DrawLine(SystemPens.ControlLight, Width-1, 0, Width-1, Height-1);

			TimelineState.Instance.DrawSelection(pe.Graphics, Height);
		}

		void RebuildSortedList() 
		{
			// Cleared first, so the list stays empty when there is no playlist.
			sortedItems.Clear();

			PlaylistHolder playlist = UpdateDispatcher.Instance.RaiseCurrentRecordingRequested();

			if(playlist!=null) {
				sortedItems.AddRange(playlist.Annotations);

				AnnotationItemComparer comparer=new AnnotationItemComparer();

				sortedItems.Sort(comparer);

				// A Graphics is created here because the label layout runs outside a paint event;
				// the using block releases it.
				using(Graphics graphics=CreateGraphics()) {
					LayoutLabels(graphics);
				}
			}
		}

		/// <summary>
		/// Each label may span from its own start to the start of the next item in sorted order, or
		/// to the timeline Duration for the last item. With starts at 2s and 5s and a duration of
		/// 10s, the widths cover 3s and 5s.
		/// </summary>
		void LayoutLabels(Graphics graphics) 
		{
			for(int x=0; x<sortedItems.Count; x++) {
				AnnotationItem item=sortedItems[x];
				AnnotationItem next=null;

				if(x+1<sortedItems.Count) {
					next = sortedItems[x+1];
				}

				TimeSpan nextTime=TimelineState.Instance.Duration;

				if(next!=null) {
					nextTime=next.Time;
				}

				TimeSpan startTime = item.Time;

				TimeSpan span = nextTime-startTime;

				int labelWidth = TimelineState.Instance.GetPixelFromPeriod(span);

				item.OnPaintPre(graphics, labelWidth);				
			}
		}

		/// <summary>
		/// Draws in two passes, all backgrounds and then all items, so no background covers another
		/// item's foreground. In each pass the selected item is drawn last so it sits on top.
		/// </summary>
		void DrawAnnotations(Graphics graphics) 
		{
			graphics.SmoothingMode = SmoothingMode.AntiAlias;

			Rectangle bounds = ClientRectangle;

			PlaylistHolder playlist = UpdateDispatcher.Instance.RaiseCurrentRecordingRequested();

			if(playlist!=null) {
				foreach(AnnotationItem item in playlist.Annotations) {
					if(item != selectedItem)
						item.OnPaintBkgnd(graphics, bounds);
				}

				if(selectedItem!=null) {
					selectedItem.OnPaintBkgnd(graphics, bounds);
				}

				foreach(AnnotationItem item in playlist.Annotations) {
					if(item != selectedItem)
						item.OnPaintItem(graphics, bounds);
				}

				if(selectedItem!=null) {
					selectedItem.OnPaintItem(graphics, bounds);
				}
			}

			graphics.SmoothingMode = SmoothingMode.Default;
		}

		void OnContextMenuOpening(object sender, CancelEventArgs e) 
		{
			contextMenuLeft=contextMenu.Left;

			// Add needs a non-empty timeline selection and no selected annotation; Edit and Remove
			// need a selected annotation.
			editMenuItem.Enabled=false;
			removeMenuItem.Enabled=false;
			addMenuItem.Enabled=false;

			if(TimelineState.Instance.SelectionStart!=TimelineState.Instance.SelectionEnd) {
				addMenuItem.Enabled=true;
			}

			if(selectedItem!=null) {
				editMenuItem.Enabled=true;
				removeMenuItem.Enabled=true;
				addMenuItem.Enabled=false;
			}
		}

		void OnAddClick(object sender, EventArgs e) 
		{
			if(selectedItem==null) {
				TimeSpan start = TimelineState.Instance.SelectionStart;
				TimeSpan end = TimelineState.Instance.SelectionEnd;

				// The selection may have been dragged right to left. Start 8s and end 3s become an
				// annotation from 3s to 8s.
				if(start>end) {
					TimeSpan temp=end;
					end=start;
					start=temp;
				}

				bool added = InsertAnnotation(start,end);
			}
		}

		void OnRemoveClick(object sender, EventArgs e) 
		{
			if(selectedItem!=null) {
				bool removed = this.RemoveAnnotation(selectedItem);
				selectedItem=null;
			}
		}

		void OnEditClick(object sender, EventArgs e) 
		{
			EditCaption();
		}

		void OnMouseDownHandler(object sender, MouseEventArgs e) 
		{
			bool
			focused = Focus();

			// Drops the previous selection before hit testing, so a click on empty space leaves
			// nothing selected.
			ClearSelection();

			int
			mouseX = e.X;
			
			AnnotationItem
			hitItem = this.FindAnnotationAt(new Point(e.X, e.Y));

			// Any mouse button selects an annotation, so a right click selects it before the
			// context menu opens.
			if(hitItem!=null) {
				dragHandle = hitItem.HitTest(new Point(e.X, e.Y));
				selectedItem=hitItem;
				hitItem.Selected=true;

				PlaylistHolder
				playlist = UpdateDispatcher.Instance.RaiseCurrentRecordingRequested();

				if(playlist!=null) {
				   // Moving the item to the end of the playlist makes it paint on top and be found
				   // first by FindAnnotationAt.
				   bool
				   removed = playlist.Annotations.Remove(this.selectedItem);
				   playlist.Annotations.Add(this.selectedItem);
				}
				
				RebuildSortedList();
			}
			else if(e.Button==MouseButtons.Left) {
				bool
				shiftDown = (ModifierKeys==Keys.Shift);

				// Holding Shift passes false as the second argument of Select.
				TimelineState.Instance.Select(mouseX, !shiftDown);
			}

			Refresh();
		}

		void ClearSelection() 
		{
			if(selectedItem!=null) {
				selectedItem.Selected=false;
				selectedItem=null;
			}
		}

		void OnMouseMoveHandler(object sender, MouseEventArgs e) 
		{
			if(e.Button==MouseButtons.Left) {
				// A left drag with no annotation selected moves the timeline selection instead.
				if(selectedItem==null) {
					TimelineState.Instance.MoveClosest(e.X);
					return;
				}
			}

			if(e.Button==MouseButtons.Left && selectedItem!=null) {
				if(dragHandle==HitZone.VV) {
					int
					limit = TimelineState.Instance.GetPixelFromPeriod(TimelineState.Instance.Duration) - UpdateDispatcher.Instance.GetScrollOffset();

					limit -= selectedItem.ItemRectangleStart.Width/2;

					int
					position = Math.Min(limit, e.X);
					
					selectedItem.AdjustHitZone(dragHandle, position);
				}
				else if(dragHandle==HitZone.YV) {
					int
					limit = TimelineState.Instance.GetPixelFromPeriod(TimelineState.Instance.Duration) - UpdateDispatcher.Instance.GetScrollOffset();

					limit += selectedItem.ItemRectangleEnd.Width/2;
					
					int
					position = Math.Min(limit, e.X);

					selectedItem.AdjustHitZone(dragHandle, position);
				}

				// Dragging one edge past the other swaps them, keeping Time no later than TimeEnd.
				if(selectedItem.Time > selectedItem.TimeEnd) {
					TimeSpan
					temp = selectedItem.TimeEnd;

					selectedItem.TimeEnd = selectedItem.Time;
					selectedItem.Time = temp;
				}

				UpdateDispatcher.Instance.RaisePositionChanged(selectedItem.Time);

				UpdateDispatcher.Instance.RaiseAnnotationsChanged();
				UpdateDispatcher.Instance.RaiseWaveformRefreshRequested();
				UpdateDispatcher.Instance.RaiseDirtyChanged(true);
				return;
			}

			// Without a drag, only the cursor changes: a split cursor over a selection edge.
			SelectionEdge hitZone = TimelineState.Instance.ShouldSelect(e.X);
			
			switch(hitZone) {
				case SelectionEdge.NV: {
					Cursor = Cursors.Default;
					break;
				}
				
				case SelectionEdge.VV:
				case SelectionEdge.YV: {
					Cursor = Cursors.VSplit;
					break;
				}
			}
		}

		void OnMouseUpHandler(object sender, MouseEventArgs e) 
		{
			if(e.Button==MouseButtons.Left) {
				if(selectedItem==null) {
					TimelineState.Instance.MoveOneStep(e.X);
					return;
				}

				// A drag may change the order of starts, so the list is re-sorted before use.
				RebuildSortedList();

				if(dragHandle==HitZone.VV) {
					UpdateDispatcher.Instance.RaisePositionChanged(selectedItem.Time);
					TimelineState.Instance.Position=selectedItem.Time;
				}
				else {
					UpdateDispatcher.Instance.RaisePositionChanged(selectedItem.TimeEnd);
					TimelineState.Instance.Position=selectedItem.TimeEnd;
				}

				// With Shift, the timeline selection grows to the dragged edge. An edge beyond
				// either end replaces that end. An edge inside moves the nearer boundary: with a
				// 2s–6s selection and an edge at 5s, the middle is 4s, so the end becomes 5s.
				if(ModifierKeys == Keys.Shift) {
					TimeSpan
					edge = selectedItem.Time;

					if(dragHandle==HitZone.YV)
						edge = selectedItem.TimeEnd;

					if(edge>TimelineState.Instance.SelectionEnd) {
						TimelineState.Instance.SelectionEnd=edge;
					}
					else if(edge<TimelineState.Instance.SelectionStart){
						TimelineState.Instance.SelectionStart=edge;
					}
					else {
						TimeSpan selectionStart = TimelineState.Instance.SelectionStart;

						TimeSpan
						middle = TimeSpan.FromMilliseconds((selectionStart.TotalMilliseconds + TimelineState.Instance.SelectionEnd.TotalMilliseconds)/2.0);

						if(edge > middle) {
							TimelineState.Instance.SelectionEnd=edge;
						}
						else {
							TimelineState.Instance.SelectionStart=edge;
						}
					}
				}
				else {
					// Without Shift, the selection becomes the annotation's range.
					TimelineState.Instance.SelectionStart=selectedItem.Time;
					TimelineState.Instance.SelectionEnd=selectedItem.TimeEnd;
				}

				if(TimelineState.Instance.SelectionStart > TimelineState.Instance.SelectionEnd) {
					TimeSpan temp = TimelineState.Instance.SelectionEnd;
					
					TimelineState.Instance.SelectionEnd=TimelineState.Instance.SelectionStart;
					TimelineState.Instance.SelectionStart=temp;
				}

				// The anchor follows the normalised start so later Shift clicks extend from it.
				TimelineState.Instance.AnchorPosition=TimelineState.Instance.SelectionStart;
				UpdateDispatcher.Instance.RaiseWaveformRefreshRequested();
				UpdateDispatcher.Instance.RaiseViewRefreshRequested();
			}
		}

		void OnDoubleClickHandler(object sender, EventArgs e) 
		{
		}

		void EditCaption() 
		{
			if(selectedItem!=null) {
				FormLabelTextInput dialog = new FormLabelTextInput(selectedItem);

				// Times from the dialog are written back, so the item may move and the list is
				// re-sorted.
				if(dialog.ShowDialog(this) == DialogResult.OK) {
					selectedItem.LabelText=dialog.LabelText;
					selectedItem.LabelDetails=dialog.LabelDetails;
					selectedItem.Time=dialog.TimeStart;
					selectedItem.TimeEnd=dialog.TimeEnd;
					TimelineState.Instance.SelectionStart=selectedItem.Time;
					TimelineState.Instance.SelectionEnd=selectedItem.TimeEnd;

					RebuildSortedList();

					UpdateDispatcher.Instance.RaiseWaveformRefreshRequested();
					UpdateDispatcher.Instance.RaiseViewRefreshRequested();
					UpdateDispatcher.Instance.RaiseDirtyChanged(true);
				}
			}
		}

		void OnReviewClick(object sender, EventArgs e) 
		{
			ShowListWindow();
		}

		/// <summary>
		/// Only one list window is kept; a live one is brought forward instead of opening another.
		/// </summary>
		void ShowListWindow() 
		{
			if(listWindow!=null) {
				if(!listWindow.IsDisposed) {
					listWindow.BringToFront();
					return;
				}
			}

			// RebuildSortedList refills this same list object with Clear and AddRange rather than
			// assigning a new one.
			listWindow=new AnnotationListForm(ref sortedItems, this);
			listWindow.Owner=FindForm();
			listWindow.Show(this);
		}

		/// <summary>
		/// Builds the context menu with add, edit, remove and review entries and two separators,
		/// and hooks up the mouse handlers. The Opening handler decides which entries are enabled.
		/// </summary>
		void InitializeComponent() 
		{
			components = new System.ComponentModel.Container();
			contextMenu = new System.Windows.Forms.ContextMenuStrip(components);
			addMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			editMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			separator1 = new System.Windows.Forms.ToolStripSeparator();
			removeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			reviewMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			separator2 = new System.Windows.Forms.ToolStripSeparator();
			contextMenu.SuspendLayout();
			this.SuspendLayout();
			this.contextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
									this.addMenuItem,
									this.editMenuItem,
									this.separator1,
									this.removeMenuItem,
									this.separator2,
									this.reviewMenuItem});
			this.contextMenu.Name = TH.NV(19228);
			this.contextMenu.Size = new System.Drawing.Size(194, 104);
			this.contextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.OnContextMenuOpening);
			this.addMenuItem.Name = TH.NV(35675);
			this.addMenuItem.Size = new System.Drawing.Size(193, 22);
			this.addMenuItem.Text = TH.NV(35690);
			this.addMenuItem.Click += new System.EventHandler(this.OnAddClick);
			this.editMenuItem.Name = TH.NV(35725);
			this.editMenuItem.Size = new System.Drawing.Size(193, 22);
			this.editMenuItem.Text = TH.NV(35742);
			this.editMenuItem.Click += new System.EventHandler(this.OnEditClick);
			this.separator1.Name = TH.NV(21425);
			this.separator1.Size = new System.Drawing.Size(190, 6);
			this.removeMenuItem.Name = TH.NV(35779);
			this.removeMenuItem.Size = new System.Drawing.Size(193, 22);
			this.removeMenuItem.Text = TH.NV(35800);
			this.removeMenuItem.Click += new System.EventHandler(this.OnRemoveClick);
			this.reviewMenuItem.Name = TH.NV(35835);
			this.reviewMenuItem.Size = new System.Drawing.Size(193, 22);
			this.reviewMenuItem.Text = TH.NV(31064);
			this.reviewMenuItem.Click += new System.EventHandler(this.OnReviewClick);
			this.separator2.Name = TH.NV(22097);
			this.separator2.Size = new System.Drawing.Size(190, 6);
			this.ContextMenuStrip = this.contextMenu;
			this.DoubleClick += new System.EventHandler(this.OnDoubleClickHandler);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnMouseMoveHandler);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnMouseDownHandler);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnMouseUpHandler);
			this.contextMenu.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		int
        contextMenuLeft;

		/// <summary>
		/// The item this control marked Selected, or null; it is drawn last and used by the edit
		/// and remove actions.
		/// </summary>
		AnnotationItem
		selectedItem;

		List<AnnotationItem>
		sortedItems;

		/// <summary>
		/// The zone HitTest returned at mouse down; it decides which edge moves during the drag and
		/// where the playhead goes on release.
		/// </summary>
		HitZone
		dragHandle;

		AnnotationListForm
		listWindow;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ContextMenuStrip contextMenu;
		private System.Windows.Forms.ToolStripMenuItem addMenuItem;
		private System.Windows.Forms.ToolStripMenuItem removeMenuItem;
		private System.Windows.Forms.ToolStripMenuItem editMenuItem;
		private System.Windows.Forms.ToolStripSeparator separator1;
		private System.Windows.Forms.ToolStripSeparator separator2;
		private System.Windows.Forms.ToolStripMenuItem reviewMenuItem;
	}
}
