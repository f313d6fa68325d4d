/*
 * Tests cover timeline notes: adding one from the selection through the annotation strip's menu,
 * selecting it with simulated mouse events, editing it in FormLabelTextInput, the review list,
 * removing it, and the pixel maths of a note's edges. The singletons TimelineState,
 * UpdateDispatcher and ProjectFile carry the selection, the requests and the changed flag between
 * the form, the strip and the tests. OnEditDialog arms a timer before the menu click that opens
 * the dialog, so the edit can run while the dialog is showing.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using A;
using ZalriDor.TimeMorph;
using ZalriDor.TimeMorph.Trackview;
using Xunit;

namespace VoiceAgain.Tests
{
	public class AnnotationTests
	{
		/// <summary>
		/// Runs the action on the FormLabelTextInput dialog once it is open, then presses OK.
		/// </summary>
		private static void OnEditDialog(Action<FormLabelTextInput> edit)
		{
			// Ticks until the dialog is visible, then stops itself so the edit and OK run only
			// once.
			Timer timer = new Timer { Interval = 50 };
			timer.Tick += delegate
			{
				FormLabelTextInput dialog = Application.OpenForms.OfType<FormLabelTextInput>().FirstOrDefault();
				if (dialog != null && dialog.Visible)
				{
					timer.Stop();
					edit(dialog);
					Private.Get<Button>(dialog, "buttonOK").PerformClick();
				}
			};
			timer.Start();
		}

		[Fact]
		public void NoteIsAddedFromTheSelectionEditedAndRemoved()
		{
			string folder = TestAudio.Folder();
			string path = TestAudio.Wav(folder, "notes.wav", 8000, 1, 80000, (i, c) => (short)(i % 100 * 50));
			using (MainForm form = new MainForm())
			{
				form.Show();
				PlaylistHolder holder = new PlaylistHolder(path);
				form.AddRecording(holder);
				HijackingManager view = Private.Get<HijackingManager>(form, "view");
				AnnotationPanel strip = Private.Get<AnnotationPanel>(view, "annotationPanel");

				// The selection is given end first (4 s, then 2 s); the note comes out as 2–4 s,
				// so adding puts the two ends in order.
				TimelineState.Instance.SelectionStart = TimeSpan.FromSeconds(4);
				TimelineState.Instance.SelectionEnd = TimeSpan.FromSeconds(2);
				Private.Get<ToolStripMenuItem>(strip, "addMenuItem").PerformClick();
				AnnotationItem note = Assert.Single(holder.Annotations);
				Assert.Equal(TimeSpan.FromSeconds(2), note.Time);
				Assert.Equal(TimeSpan.FromSeconds(4), note.TimeEnd);
				// 2–3 s falls within the first note and is refused; 6–7 s lies clear of it and is
				// added.
				Assert.False(UpdateDispatcher.Instance.RaiseAddAnnotationRequested(TimeSpan.FromSeconds(2), TimeSpan.FromSeconds(3)));
				Assert.True(UpdateDispatcher.Instance.RaiseAddAnnotationRequested(TimeSpan.FromSeconds(6), TimeSpan.FromSeconds(7)));
				Assert.Equal(2, holder.Annotations.Count);

				// Refreshed so the notes are painted before the hit; the click lands 5 px inside
				// the note's start.
				strip.Refresh();
				Point onNote = new Point(TimelineState.Instance.GetPixelFromPeriod(note.Time) + 5, 10);
				// A press and a release on the same point select the note, which is then read back
				// through the dispatcher.
				Private.Call(strip, "OnMouseDownHandler", strip, new MouseEventArgs(MouseButtons.Left, 1, onNote.X, onNote.Y, 0));
				Private.Call(strip, "OnMouseUpHandler", strip, new MouseEventArgs(MouseButtons.Left, 1, onNote.X, onNote.Y, 0));
				Assert.Same(note, UpdateDispatcher.Instance.RaiseSelectedAnnotationRequested());

				OnEditDialog(dialog =>
				{
					Private.Get<TextBox>(dialog, "textBoxName").Text = "intro";
					// Only the name and the start change; the end is expected to stay at 4 s.
					Private.Get<NumericUpDown>(dialog, "numericUpDownSeconds1").Value = 1.5m;
				});
				Private.Get<ToolStripMenuItem>(strip, "editMenuItem").PerformClick();
				Assert.Equal("intro", note.LabelText);
				Assert.Equal(TimeSpan.FromSeconds(1.5), note.Time);
				Assert.Equal(TimeSpan.FromSeconds(4), note.TimeEnd);

				Private.Get<ToolStripMenuItem>(strip, "reviewMenuItem").PerformClick();
				AnnotationListForm list = Application.OpenForms.OfType<AnnotationListForm>().Single();
				Assert.Equal(2, Private.Get<ListView>(list, "annotationListView").Items.Count);
				// A second review click reuses the open list instead of opening another one.
				Private.Get<ToolStripMenuItem>(strip, "reviewMenuItem").PerformClick();
				Assert.Single(Application.OpenForms.OfType<AnnotationListForm>());
				// M in the list adds a note over the selection.
				TimelineState.Instance.SelectionStart = TimeSpan.FromSeconds(8);
				TimelineState.Instance.SelectionEnd = TimeSpan.FromSeconds(9);
				// 256 is WM_KEYDOWN; ProcessCmdKey is called directly with Keys.M.
				Private.Call(list, "ProcessCmdKey", Message.Create(list.Handle, 256, IntPtr.Zero, IntPtr.Zero), Keys.M);
				Assert.Contains(holder.Annotations, n => n.Time == TimeSpan.FromSeconds(8) && n.TimeEnd == TimeSpan.FromSeconds(9));
				list.Close();

				Private.Get<ToolStripMenuItem>(strip, "removeMenuItem").PerformClick();
				Assert.DoesNotContain(note, holder.Annotations);
				// Removing acts on the selected note; the count stays at 2 because M added one.
				Assert.Equal(2, holder.Annotations.Count);
				form.Close();
			}
		}

		[Fact]
		public void ASelectedNoteIsLetGoWhenAnotherRecordingIsMadeCurrent()
		{
			string folder = TestAudio.Folder();
			using (MainForm form = new MainForm())
			{
				form.Show();
				form.AddRecording(new PlaylistHolder(TestAudio.Wav(folder, "first.wav", 8000, 1, 80000, (i, c) => 0)));
				AnnotationPanel strip = Private.Get<AnnotationPanel>(Private.Get<HijackingManager>(form, "view"), "annotationPanel");
				Assert.True(UpdateDispatcher.Instance.RaiseAddAnnotationRequested(TimeSpan.FromSeconds(2), TimeSpan.FromSeconds(4)));
				strip.Refresh();
				int x = TimelineState.Instance.GetPixelFromPeriod(TimeSpan.FromSeconds(2)) + 5;
				Private.Call(strip, "OnMouseDownHandler", strip, new MouseEventArgs(MouseButtons.Left, 1, x, 10, 0));
				Private.Call(strip, "OnMouseUpHandler", strip, new MouseEventArgs(MouseButtons.Left, 1, x, 10, 0));
				Assert.NotNull(UpdateDispatcher.Instance.RaiseSelectedAnnotationRequested());

				form.AddRecording(new PlaylistHolder(TestAudio.Wav(folder, "second.wav", 8000, 1, 80000, (i, c) => 0)));
				// Making another recording current clears the selected note.
				Assert.Null(UpdateDispatcher.Instance.RaiseSelectedAnnotationRequested());
				form.Close();
			}
		}

		[Fact]
		public void TheReviewListFollowsNotesAddedWhileItIsOpenAndTheProjectIsMarkedChanged()
		{
			string folder = TestAudio.Folder();
			using (MainForm form = new MainForm())
			{
				form.Show();
				form.AddRecording(new PlaylistHolder(TestAudio.Wav(folder, "review.wav", 8000, 1, 80000, (i, c) => 0)));
				AnnotationPanel strip = Private.Get<AnnotationPanel>(Private.Get<HijackingManager>(form, "view"), "annotationPanel");
				Private.Get<ToolStripMenuItem>(strip, "reviewMenuItem").PerformClick();
				AnnotationListForm list = Application.OpenForms.OfType<AnnotationListForm>().Single();
				// Cleared here so the assert below shows that adding the note is what marks the
				// project changed.
				ProjectFile.Instance.DirtyProject = false;

				Assert.True(UpdateDispatcher.Instance.RaiseAddAnnotationRequested(TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(2)));
				Assert.Single(Private.Get<ListView>(list, "annotationListView").Items);
				Assert.True(ProjectFile.Instance.DirtyProject);
				list.Close();
				form.Close();
			}
		}

		/// <summary>
		/// The cases are zero, just under a minute, and exactly a minute, where the seconds roll
		/// over into minutes.
		/// </summary>
		[Theory]
		[InlineData(0, 0)]
		[InlineData(59, 990)]
		[InlineData(60, 0)]
		public void EditDialogGivesBackTheNotesTimes(int seconds, int milliseconds)
		{
			TimeSpan time = new TimeSpan(0, 0, 0, seconds, milliseconds);
			AnnotationItem item = new AnnotationItem(1, time, time + TimeSpan.FromSeconds(1));
			item.LabelDetails = string.Empty;
			using (FormLabelTextInput dialog = new FormLabelTextInput(item))
			{
				dialog.Show();
				Assert.Equal(time, dialog.TimeStart);
				Assert.Equal(time + TimeSpan.FromSeconds(1), dialog.TimeEnd);
				dialog.Close();
			}
		}

		[Fact]
		public void NoteEdgesAreHitAndDraggedInPixels()
		{
			// 10 s across 500 px at zoom 1 is 50 px a second, so the note's 2 s start is at 100 px
			// and its 6 s end at 300 px.
			TimelineState.Instance.Duration = TimeSpan.FromSeconds(10);
			TimelineState.Instance.VisibleWidth = 500;
			TimelineState.Instance.Zoom = 1.0;
			AnnotationItem item = new AnnotationItem(1, TimeSpan.FromSeconds(2), TimeSpan.FromSeconds(6));
			using (Bitmap bitmap = new Bitmap(500, 30))
			using (Graphics graphics = Graphics.FromImage(bitmap))
			{
				item.OnPaintItem(graphics, new Rectangle(0, 0, 500, 30));
				// A short label that fits is shown whole.
				item.LabelText = "ab";
				// 400 px is ample room for "ab", so no shortening applies.
				item.OnPaintPre(graphics, 400);
				Assert.Equal("ab", Private.Get<string>(item, "_displayText"));
			}
			// 105 and 295 lie 5 px inside the start and end edges, 200 is mid-note, and y 29 tests
			// the vertical limit.
			Assert.Equal(HitZone.VV, item.HitTest(new Point(105, 10)));
			Assert.Equal(HitZone.YV, item.HitTest(new Point(295, 10)));
			Assert.Equal(HitZone.NV, item.HitTest(new Point(200, 10)));
			Assert.Equal(HitZone.NV, item.HitTest(new Point(105, 29)));

			// Dragging each edge to a pixel position is expected to give 3010 ms and 8010 ms,
			// pinning the pixel-to-time conversion to the millisecond.
			item.AdjustHitZone(HitZone.VV, 161);
			Assert.Equal(TimeSpan.FromMilliseconds(3010), item.Time);
			item.AdjustHitZone(HitZone.YV, 395);
			Assert.Equal(TimeSpan.FromMilliseconds(8010), item.TimeEnd);
		}
	}
}
