/*
 * Timeline transport and view control: a waveform strip, time ruler and annotation row over a
 * horizontal scroll bar, a header with the time and playlist labels, and a row of transport
 * buttons. The playhead, anchor, selection, zoom and widths live in the TimelineState singleton.
 * All traffic with the player and other views goes through the UpdateDispatcher singleton hub,
 * whose events this control attaches to on construction and detaches from on disposal. While
 * playing, a 50 ms timer polls the hub for the player position, broadcasts it and repaints; this
 * control also handles that broadcast in UpdatePosition, which updates the time label and scrolls
 * to keep the playhead in view. Navigation methods write TimelineState first, then broadcast the
 * position, request a refresh and seek the player only when it reports that it is playing.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using ZalriDor.TimeMorph;
using ZalriDor.TimeMorph.Keymapping;
using ZalriDor.TimeMorph.Trackview;
using A;

namespace VoiceAgain
{
    /// <summary>
    /// Summary description for HijackingManager.
    /// </summary>
    public sealed class HijackingManager : UserControl
    {
        /// <summary>
        /// Delegate types for re-entering a method on the UI thread through BeginInvoke; each one
        /// matches the signature of the method it wraps.
        /// </summary>
        private delegate void VoidCallback();
        private delegate void PlainCallback();
        private delegate void TimeSpanCallback(TimeSpan position);
        private delegate int IntCallback();

        public HijackingManager()
        {
            InitializeComponent();
            // InitializeComponent has already wired CheckedChanged, so if the stored setting is
            // true this raises the scrub broadcast before Subscribe(true) runs, while
            // OnScrubChanged is not yet attached here.
            this.scrubCheckbox.Checked = ConfigSettings.Instance.ScrubEnabled;
            Subscribe(true);
        }

        /// <summary>
        /// Attaches (or detaches) the view's handlers to the hub.
        /// </summary>
        private void Subscribe(bool attach)
        {
            // The attach and detach lists must stay exact mirrors: a handler added but never
            // removed keeps this control reachable from the singleton hub after disposal. The
            // audioBars.Refresh method group yields an equal delegate each time, so -= removes the
            // one added.
            UpdateDispatcher hub = UpdateDispatcher.Instance;
            if (attach)
            {
                hub.ScrollOffsetRequested += GetScrollValue;
                hub.PositionChanged += UpdatePosition;
                hub.ViewRefreshRequested += RefreshView;
                hub.WaveformRefreshRequested += this.audioBars.Refresh;
                hub.StartPlaybackTimerRequested += StartPlaybackTimer;
                // Fast forward and rewind requests only start the polling timer here; the hold
                // handlers below raise these events, so pressing and holding a shuttle button
                // starts the timer through the hub.
                hub.FastForwardRequested += StartPlaybackTimer;
                hub.RewindRequested += StartPlaybackTimer;
                hub.StopPlaybackTimerRequested += StopPlaybackTimer;
                hub.ScrubChanged += OnScrubChanged;
                hub.StepBackwardRequested += StepBackward;
                hub.StepForwardRequested += StepForward;
                hub.GoToStartRequested += GoToStart;
                hub.GoToEndRequested += GoToEnd;
                hub.GoToPreviousMarkerRequested += GoToPreviousMarker;
                hub.GoToNextMarkerRequested += GoToNextMarker;
            }
            else
            {
                hub.ScrollOffsetRequested -= GetScrollValue;
                hub.PositionChanged -= UpdatePosition;
                hub.ViewRefreshRequested -= RefreshView;
                hub.WaveformRefreshRequested -= this.audioBars.Refresh;
                hub.StartPlaybackTimerRequested -= StartPlaybackTimer;
                hub.FastForwardRequested -= StartPlaybackTimer;
                hub.RewindRequested -= StartPlaybackTimer;
                hub.StopPlaybackTimerRequested -= StopPlaybackTimer;
                hub.ScrubChanged -= OnScrubChanged;
                hub.StepBackwardRequested -= StepBackward;
                hub.StepForwardRequested -= StepForward;
                hub.GoToStartRequested -= GoToStart;
                hub.GoToEndRequested -= GoToEnd;
                hub.GoToPreviousMarkerRequested -= GoToPreviousMarker;
                hub.GoToNextMarkerRequested -= GoToNextMarker;
            }
        }

        /// <summary>
        /// The hub handlers are detached before the child components are disposed, so no hub event
        /// can reach a control that is being torn down.
        /// </summary>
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

        
        public void UpdatePlaylistName()
        {
            // When the hub returns null, the label keeps whatever text it already had.
            PlaylistHolder playlist = UpdateDispatcher.Instance.RaiseCurrentRecordingRequested();

            if( playlist != null )
            {
                playlistLabel.Text = playlist.Name;
            }
        }
        /// <summary>
        /// The label is cleared before UpdatePlaylistName, so it stays empty when no playlist is
        /// returned. VisibleWidth is taken from the waveform width first because ResetZoom redraws
        /// using it.
        /// </summary>
        public void Reset()
        {
            TimelineState.Instance.VisibleWidth = this.audioBars.Width;
            this.audioBars.Clear();
            this.annotationPanel.DeselectAll();
            this.playlistLabel.Text = string.Empty;
            this.timeLabel.Text = "00:00:00:000";
            this.UpdatePlaylistName();
            this.ResetZoom();
        }

        private void StepBackward()
        {
            ShiftBackward();
        }
        
        private void StepForward()
        {
            ShiftForward();
        }

        private void RefreshView()
        {
            this.Refresh();
        }
        
        /// <summary>
        /// VisibleWidth is refreshed from the waveform's current width before anything is redrawn,
        /// so a resize is reflected in the redraw and in the ruler recalculation.
        /// </summary>
        public void Redraw(bool force)
        {
            // Re-depict with new zoombox and annotation width...
            TimelineState.Instance.VisibleWidth = this.audioBars.Width;
            this.audioBars.Redraw( force );
            this.annotationPanel.Redraw();
            this.annotationPanel.Refresh();
            this.timingRuler.Recalculate();
            this.timingRuler.Refresh();
        }

        private void playButton_Click(object sender, System.EventArgs e)
        {
            UpdateDispatcher.Instance.RaiseSetPlayingRequested(true);
        }

        private void pauseButton_Click(object sender, System.EventArgs e)
        {
            UpdateDispatcher.Instance.RaiseSetPlayingRequested(false);
        }

        private void stopButton_Click(object sender, EventArgs e)
        {
            // Without auto-rewind, stop leaves the playhead where it is and makes that spot the
            // new anchor.
            if( !ConfigSettings.Instance.AutoRewind )
            {
                // Display slider value...
                TimelineState.Instance.AnchorPosition = TimelineState.Instance.Position;
            }
            else
            {
                ApplyStopRewind();
            }
            UpdateDispatcher.Instance.RaiseEndPlayRequested();
        }


        /// <summary>
        /// Auto-rewind is checked again here, so the method does nothing when the setting is off.
        /// In interval mode the playhead moves back by the configured number of seconds, clamped at
        /// zero: at 3 s with an interval of 5, 3 − 5 = −2 becomes 0, and the anchor follows.
        /// Otherwise the playhead returns to the stored anchor.
        /// </summary>
        private void ApplyStopRewind()
        {
            if( ConfigSettings.Instance.AutoRewind )
            {
                if( ConfigSettings.Instance.AutoRewindIntervalMode )
                {
                    TimeSpan rewound = TimelineState.Instance.Position - TimeSpan.FromSeconds(ConfigSettings.Instance.AutoRewindIntervalValue);
                    if( rewound < TimeSpan.Zero )
                    {
                        rewound = TimeSpan.Zero;
                    }
                    TimelineState.Instance.Position = rewound;
                    TimelineState.Instance.AnchorPosition = rewound;
                }
                else
                    TimelineState.Instance.Position = TimelineState.Instance.AnchorPosition;
            }
        }

        // Manage Playback...
        private void StartPlaybackTimer()
        {
            // BeginInvoke posts the same method to the UI thread and returns at once; the timer is
            // a WinForms timer and is only touched on the UI thread.
            if (this.InvokeRequired)
            {
                VoidCallback callback = new VoidCallback(StartPlaybackTimer);
                IAsyncResult result = this.BeginInvoke(callback, new object[] { });
            }
            else
            {
                playBackTimer.Enabled = true;
                playBackTimer.Start();
            }
        }

        private void StopPlaybackTimer()
        {
            if (this.InvokeRequired)
            {
                PlainCallback callback = new PlainCallback(StopPlaybackTimer);
                IAsyncResult result = this.BeginInvoke(callback, new object[] { });
            }
            else
            {
                playBackTimer.Stop();
                playBackTimer.Enabled = false; // stop this
                // After stopping, the final position is broadcast once more and a refresh is
                // requested, so the label and the scroll position show where playback ended.
                UpdateDispatcher.Instance.RaisePositionChanged(TimelineState.Instance.Position);
                UpdateDispatcher.Instance.RaiseViewRefreshRequested();
            }
        }
        
        private void UpdatePosition(System.TimeSpan position)
        {
            if (this.InvokeRequired)
            {
                TimeSpanCallback callback = new TimeSpanCallback(this.UpdatePosition);
                IAsyncResult result = this.BeginInvoke(callback, new object[] { position });
            }
            else
            {
                // The label shows the value passed in, not TimelineState.Position;
                // playBackTimer_Tick broadcasts before it stores the new position.
                this.timeLabel.Text = TimelineState.Instance.GetPeriodDisplay(position);
                int firstPixel = UpdateDispatcher.Instance.GetScrollOffset() - 1;
                int lastPixel = firstPixel + TimelineState.Instance.VisibleWidth;

                TimeSpan firstTime = TimelineState.Instance.GetPeriodFromPixel(firstPixel);
                TimeSpan lastTime = TimelineState.Instance.GetPeriodFromPixel(lastPixel);

                // Whether the timer is running decides how far EnsurePositionVisible pages when
                // the playhead leaves the right edge.
                this.EnsurePositionVisible(position,this.playBackTimer.Enabled);
            }
        }

        /// <summary>
        /// Scrolls only when the position lies outside the visible pixel span [scroll value, scroll
        /// value + VisibleWidth], converted to times. Left of the view, with a 5 ms tolerance, the
        /// position is put at the left edge one pixel in. Right of the view it is put at the left
        /// edge while playing, so playback pages forward, and at the right edge when stopped. Both
        /// cases redraw the waveform and annotations without forcing.
        /// </summary>
        private void EnsurePositionVisible(TimeSpan position, bool playing)
        {
            int scrollValue = this.hScrollBar.Value;
            int rightPixel = TimelineState.Instance.VisibleWidth + scrollValue;

            TimeSpan leftTime = TimelineState.Instance.GetPeriodFromPixel(scrollValue);
            TimeSpan rightTime = TimelineState.Instance.GetPeriodFromPixel(rightPixel);

            if (position < leftTime - TimeSpan.FromSeconds(0.005))
            {
                int pixel = TimelineState.Instance.GetPixelFromPeriod(position) - 1;
                // The value is clamped to [0, Maximum − LargeChange], the furthest the thumb can
                // go with a full page in view.
                this.hScrollBar.Value = Math.Min(Math.Max(0, this.hScrollBar.Maximum - this.hScrollBar.LargeChange), Math.Max(0, pixel));
                this.audioBars.Redraw(false);
                this.annotationPanel.Redraw();
            }
            else
            {
                if (position > rightTime)
                {
                    int visibleWidth = TimelineState.Instance.VisibleWidth;
                    int pixel = TimelineState.Instance.GetPixelFromPeriod( position);
                    if( ! playing )
                    {
                        // Example: VisibleWidth 500 and the position at pixel 3000 gives 2500, so
                        // the position lands on the right edge.
                        pixel -= visibleWidth;
                    }
                    // Cehck down max scroll...
                    this.hScrollBar.Value = Math.Min(this.hScrollBar.Maximum - this.hScrollBar.LargeChange, Math.Max(0, pixel));
                    this.audioBars.Redraw(false);
                    this.annotationPanel.Redraw();
                }
            }
        }

        /// <summary>
        /// Runs every 50 ms while playing. The player position is broadcast before it is stored, so
        /// handlers receive it as their argument while TimelineState.Position still holds the
        /// previous tick's value.
        /// </summary>
        private void playBackTimer_Tick(object sender, System.EventArgs e)
        {
            TimeSpan position = UpdateDispatcher.Instance.RaisePositionRequested();
            UpdateDispatcher.Instance.RaisePositionChanged( position );
            TimelineState.Instance.Position = position;

            this.annotationPanel.Refresh();
            this.audioBars.Refresh();
            this.timingRuler.Refresh();
        }

        private void scrubCheckbox_CheckedChanged(object sender, System.EventArgs e)
        {
            UpdateDispatcher.Instance.RaiseScrubChanged(sender, this.scrubCheckbox.Checked );
        }

        /// <summary>
        /// Stores the setting, then mirrors it onto the checkbox unless this control is the sender.
        /// When the change came from the checkbox the value already matches, and CheckBox raises
        /// CheckedChanged only when Checked actually changes, so the mirror does not loop.
        /// </summary>
        private void OnScrubChanged(object sender, bool enabled)
        {
            ConfigSettings.Instance.ScrubEnabled = enabled;
            if( this != sender )
            {
                scrubCheckbox.Checked = enabled;
            }
        }
        
        /// <summary>
        /// The header labels stay enabled; only the track views, the scroll bar and the button row
        /// are switched.
        /// </summary>
        public void SetControlsEnabled(bool enabled)
        {
            this.audioBars.Enabled = enabled;
            this.annotationPanel.Enabled = enabled;
            this.timingRuler.Enabled = enabled;
            this.hScrollBar.Enabled = enabled;
            this.buttonPanel.Enabled = enabled;
        }

        /// <summary>
        /// Maximum is the full content width and one page is the waveform's width, both in pixels.
        /// </summary>
        public void UpdateScrollRange()
        {
            int totalWidth = TimelineState.Instance.TotalWidth;
            int visibleWidth = this.audioBars.Width;

            this.hScrollBar.Maximum = totalWidth;
            this.hScrollBar.LargeChange = visibleWidth;

            // The bar is disabled when the content fits in one page; for example, a total width of
            // 530 with a visible width of 530 leaves 0.
            if (this.hScrollBar.Maximum - this.hScrollBar.LargeChange <= 0)
            {
                this.hScrollBar.Enabled = false;
            }
            else
            {
                this.hScrollBar.Enabled = true;
            }
        }

        /// <summary>
        /// Off the UI thread it posts itself to the UI thread and blocks on the wait handle until
        /// that call has stored the bar's value in scrollValue, then returns the field. On the UI
        /// thread it reads the bar directly.
        /// </summary>
        private int GetScrollValue()
        {
            if (this.InvokeRequired)
            {
                IntCallback callback = new IntCallback(GetScrollValue);
                IAsyncResult result = this.BeginInvoke(callback, new object[] { });
                bool signaled = result.AsyncWaitHandle.WaitOne();
            }
            else
            {
                scrollValue = hScrollBar.Value;
            }
            return( scrollValue );
        }
        
        private void hScrollBar_Scroll(object sender, System.Windows.Forms.ScrollEventArgs e)
        {
            this.Redraw(false);
        }

        private void normalizeButton_Click(object sender, System.EventArgs e)
        {
            ZoomIn();
        }
        
        /// <summary>
        /// Multiplies the zoom by 1.5, capped so that TotalWidth never passes ten pixels per
        /// millisecond of duration, and keeps the time at the view centre in the centre.
        /// </summary>
        public void ZoomIn()
        {
            double factor = 1.5f;
            int durationMs = (int)TimelineState.Instance.Duration.TotalMilliseconds;
            // Example: a 2000 ms recording gives a cap of 20000 pixels.
            int maxWidth = durationMs * 10;

            // Within one pixel of the cap, nothing changes: for 2000 ms, any TotalWidth of 19999
            // or more returns here.
            if (TimelineState.Instance.TotalWidth >= maxWidth - 1)
            {
                return;
            }
            if (TimelineState.Instance.TotalWidth * 1.5 > maxWidth)
            {
                // The last step is shortened to land on the cap: TotalWidth 15000 × 1.5 = 22500
                // passes 20000, so the factor becomes 20000 / 15000 ≈ 1.333.
                factor = (double)maxWidth / (double)TimelineState.Instance.TotalWidth;
            }

            // The centre is captured as a time before the zoom changes. Example: VisibleWidth 500
            // and scroll value 1000 gives pixel 1250.
            int centerPixel = TimelineState.Instance.VisibleWidth / 2 + this.hScrollBar.Value;
            TimeSpan centerTime = TimelineState.Instance.GetPeriodFromPixel(centerPixel);
            TimelineState.Instance.Zoom *= factor;
            // The scroll range must be recomputed before the clamp below reads Maximum and
            // LargeChange, or the new value would be checked against the old range.
            this.UpdateScrollRange();
            int newCenterPixel = TimelineState.Instance.GetPixelFromPeriod(centerTime);
            int newValue = newCenterPixel - TimelineState.Instance.VisibleWidth / 2;
            int maxValue = this.hScrollBar.Maximum - this.hScrollBar.LargeChange;
            // The centre time is mapped back to a pixel at the new zoom, half a page is
            // subtracted, and the result is clamped to [0, Maximum − LargeChange].
            this.hScrollBar.Value = Math.Max(0, Math.Min(maxValue, newValue));
            this.Redraw(true);
            
        }

        private void expandButton2_Click(object sender, System.EventArgs e)
        {
            ZoomOut();
        }
        /// <summary>
        /// Reverses ZoomIn by dividing by 1.5, with the same centre-keeping steps. Does nothing at
        /// zoom 1 or below.
        /// </summary>
        public void ZoomOut()
        {
            if (TimelineState.Instance.Zoom > 1)
            {
                int centerPixel = TimelineState.Instance.VisibleWidth / 2 + this.hScrollBar.Value;
                TimeSpan centerTime = TimelineState.Instance.GetPeriodFromPixel(centerPixel);
                TimelineState.Instance.Zoom /= 1.5;

                // The zoom never goes below 1: 1.2 / 1.5 = 0.8 becomes 1.
                if (TimelineState.Instance.Zoom < 1)
                {
                    TimelineState.Instance.Zoom = 1;
                }

                this.UpdateScrollRange();
                int newCenterPixel = TimelineState.Instance.GetPixelFromPeriod(centerTime);
                int newValue = newCenterPixel - TimelineState.Instance.VisibleWidth / 2;
                int maxValue = this.hScrollBar.Maximum - this.hScrollBar.LargeChange;
                this.hScrollBar.Value = Math.Max(0, Math.Min(maxValue, newValue));
                this.Redraw(true);
            }
        }

        /// <summary>
        /// The scroll value is reset only when the zoom was above 1, but the range is always
        /// recomputed and the view force-redrawn, so Reset also picks up a new recording's width.
        /// </summary>
        public void ResetZoom()
        {
            if (TimelineState.Instance.Zoom > 1)
            {
                TimelineState.Instance.Zoom = 1;
                this.hScrollBar.Value = 0;
            }
            UpdateScrollRange();
            this.Redraw(true);
        }

        private void expandButton_Click(object sender, System.EventArgs e)
        {
            GoToStart();
        }

        /// <summary>
        /// Collapses the selection onto the playhead and anchor at zero. The player is only told to
        /// seek when it reports that it is playing; otherwise the new position is picked up from
        /// TimelineState.
        /// </summary>
        public void GoToStart()
        {
            TimelineState.Instance.Position = System.TimeSpan.Zero;
            TimelineState.Instance.AnchorPosition = System.TimeSpan.Zero;
            TimelineState.Instance.SelectionStart = System.TimeSpan.Zero;
            TimelineState.Instance.SelectionEnd = System.TimeSpan.Zero;
            UpdateDispatcher.Instance.RaisePositionChanged(System.TimeSpan.Zero);
            UpdateDispatcher.Instance.RaiseViewRefreshRequested();

            if (UpdateDispatcher.Instance.RaiseIsPlayingRequested())
            {
                UpdateDispatcher.Instance.RaiseSeekRequested(System.TimeSpan.Zero);
            }
        }

        private void timeShiftLeftButton_Click(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Asks the hub for the annotation before the current position. The playhead and anchor go
        /// to its start, and the selection spans its start to end.
        /// </summary>
        public void GoToPreviousMarker()
        {
            AnnotationItem marker = UpdateDispatcher.Instance.RaisePreviousAnnotationRequested(TimelineState.Instance.Position);

            if( marker != null )
            {
                TimelineState.Instance.Position = marker.Time;
                TimelineState.Instance.AnchorPosition = marker.Time;
                TimelineState.Instance.SelectionStart = marker.Time;
                TimelineState.Instance.SelectionEnd = marker.TimeEnd;
                UpdateDispatcher.Instance.RaisePositionChanged(marker.Time );
                UpdateDispatcher.Instance.RaiseViewRefreshRequested();
                if (UpdateDispatcher.Instance.RaiseIsPlayingRequested())
                {
                    UpdateDispatcher.Instance.RaiseSeekRequested(marker.Time);
                }
            }
            else
            {
                // With no earlier annotation, the playhead goes to the start.
                GoToStart();
            }
        }

        private void timeShiftRightButton_Click( object sender, System.EventArgs e )
        {
        }
        
        /// <summary>
        /// Press-and-hold fast forward: the shuttle starts at speed 2, and holdTimer_Tick ramps it
        /// up until release.
        /// </summary>
        private void timeShiftRightButton_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // do the holdy forwards thing
            if (!this.holding)
            {
                // The holding flag makes a repeated down, such as a key auto-repeat through
                // PressTransport, a no-op until the matching up clears it.
                this.holding = true;
                UpdateDispatcher.Instance.RaiseFastForwardRequested();
                this.holdSpeed = 2;
                this.holdStepTicks = 1;
                this.holdTickCount = 0;
                UpdateDispatcher.Instance.RaisePlayerParameterChanged(this.holdSpeed);
                this.holdTimer.Enabled = true;
                this.holdTimer.Start();
            }
        }
        
        /// <summary>
        /// Same ramp as the fast-forward hold, but it raises the rewind request instead.
        /// </summary>
        private void timeShiftLeftButton_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // do the holdy backwards thing
            if (!this.holding)
            {
                this.holding = true;
                UpdateDispatcher.Instance.RaiseRewindRequested();
                this.holdSpeed = 2;
                this.holdStepTicks = 1;
                this.holdTickCount = 0;
                UpdateDispatcher.Instance.RaisePlayerParameterChanged(this.holdSpeed);
                this.holdTimer.Enabled = true;
                this.holdTimer.Start();
            }
        }

        /// <summary>
        /// Releasing the button makes the reached position the new anchor, stops the hold timer and
        /// resets the ramp to speed 2. Playback is paused if it was playing; otherwise the shuttle is stopped.
        /// </summary>
        private void timeShiftRightButton_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            TimelineState.Instance.AnchorPosition = TimelineState.Instance.Position;
            this.holdTimer.Stop();
            this.holdSpeed = 2;
            this.holdStepTicks = 1;
            this.holdTickCount = 0;

            if( UpdateDispatcher.Instance.RaiseIsPlayingRequested()  )
            {
                UpdateDispatcher.Instance.RaiseSetPlayingRequested(false);
            }
            else
            {
                UpdateDispatcher.Instance.RaiseEndPlayRequested();
            }

            this.holding = false;
        }
        
        /// <summary>
        /// Mirrors the fast-forward release: the anchor moves to the reached position, the ramp
        /// state resets and holding is cleared, so the next press starts again at speed 2.
        /// </summary>
        private void timeShiftLeftButton_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            TimelineState.Instance.AnchorPosition = TimelineState.Instance.Position;
            this.holdTimer.Stop();
            this.holdSpeed = 2;
            this.holdStepTicks = 1;
            this.holdTickCount = 0;

            if( UpdateDispatcher.Instance.RaiseIsPlayingRequested() )
            {
                UpdateDispatcher.Instance.RaiseSetPlayingRequested(false);
            }
            else
            {
                UpdateDispatcher.Instance.RaiseEndPlayRequested(); 
            }

            this.holding = false;
        }

        /// <summary>
        /// The transport buttons' own handlers, for shortcut keys: stop on the key's down, and the
        /// hold-to-shuttle of rewind and fast forward from the key's down to its up.
        /// </summary>
        internal void PressTransport(KeyWatchID command, bool down)
        {
            // One synthetic left-click argument serves all three handlers; none of them reads its
            // contents. Commands other than these three are ignored, and stop acts only on the
            // key's down.
            MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0);
            if (command == KeyWatchID.kBBStopActionID && down)
            {
                stopButton_Click(this, e);
            }
            else if (command == KeyWatchID.kBBRewindActionID)
            {
                if (down)
                {
                    timeShiftLeftButton_MouseDown(this, e);
                }
                else
                {
                    timeShiftLeftButton_MouseUp(this, e);
                }
            }
            else if (command == KeyWatchID.kBBFastForwardActionID)
            {
                if (down)
                {
                    timeShiftRightButton_MouseDown(this, e);
                }
                else
                {
                    timeShiftRightButton_MouseUp(this, e);
                }
            }
        }

        /// <summary>
        /// Asks the hub for the annotation after the current position; playhead, anchor and
        /// selection are set from it as in GoToPreviousMarker.
        /// </summary>
        public void GoToNextMarker()
        {
            AnnotationItem marker = UpdateDispatcher.Instance.RaiseNextAnnotationRequested(TimelineState.Instance.Position);

            if (marker != null)
            {
                TimelineState.Instance.Position = marker.Time;
                TimelineState.Instance.AnchorPosition = marker.Time;
                TimelineState.Instance.SelectionStart = marker.Time;
                TimelineState.Instance.SelectionEnd = marker.TimeEnd;
                UpdateDispatcher.Instance.RaisePositionChanged(marker.Time);
                UpdateDispatcher.Instance.RaiseViewRefreshRequested();
                if (UpdateDispatcher.Instance.RaiseIsPlayingRequested())
                {
                    UpdateDispatcher.Instance.RaiseSeekRequested(marker.Time);
                }
            }
            else
            {
                // With no later annotation, the playhead jumps back to the start, not to the end.
                GoToStart();
            }
        }

        private void fullShiftRightButton_Click(object sender, System.EventArgs e)
        {
            GoToEnd();
        }

        /// <summary>
        /// Moves playhead, anchor and a collapsed selection to the full duration, then seeks only
        /// if the player reports that it is playing.
        /// </summary>
        public void GoToEnd()
        {
            // go to the very end...
            TimelineState.Instance.Position = TimelineState.Instance.Duration;
            TimelineState.Instance.AnchorPosition = TimelineState.Instance.Duration;
            TimelineState.Instance.SelectionStart = TimelineState.Instance.Duration;
            TimelineState.Instance.SelectionEnd = TimelineState.Instance.Duration;
            UpdateDispatcher.Instance.RaisePositionChanged(TimelineState.Instance.Duration);
            UpdateDispatcher.Instance.RaiseViewRefreshRequested();
            if (UpdateDispatcher.Instance.RaiseIsPlayingRequested())
            {
                UpdateDispatcher.Instance.RaiseSeekRequested(TimelineState.Instance.Duration);
            }
        }

        private void offsetButton_Click(object sender, System.EventArgs e)
        {
            ShiftBackward();
        }
        
        /// <summary>
        /// Steps back by the instant-replay interval in seconds, clamped at zero: at 3 s with an
        /// interval of 5 the playhead lands on 0. Unlike the marker jumps, it also raises a
        /// selection-changed broadcast.
        /// </summary>
        public void ShiftBackward()
        {
            TimeSpan shifted = TimelineState.Instance.Position - TimeSpan.FromSeconds(ConfigSettings.Instance.InstantReplayValue);
            
            if (shifted < TimeSpan.Zero)
            {
                shifted = TimeSpan.Zero;
            }
            
            TimelineState.Instance.Position = shifted;
            TimelineState.Instance.AnchorPosition = shifted;
            TimelineState.Instance.SelectionStart = shifted;
            TimelineState.Instance.SelectionEnd = shifted;
            
            UpdateDispatcher.Instance.RaisePositionChanged(shifted); // Audio Display...

            UpdateDispatcher.Instance.RaiseViewRefreshRequested();

            UpdateDispatcher.Instance.RaiseSelectionChanged(); // Change Player Display as well

            if (UpdateDispatcher.Instance.RaiseIsPlayingRequested())
            {
                UpdateDispatcher.Instance.RaiseSeekRequested(shifted);
            }
        }

        /// <summary>
        /// Steps forward by the same interval, clamped to the duration: at 58 s of 60 with an
        /// interval of 5, 63 becomes 60.
        /// </summary>
        public void ShiftForward()
        {
            TimeSpan shifted = TimelineState.Instance.Position + TimeSpan.FromSeconds(ConfigSettings.Instance.InstantReplayValue);
            
            if (shifted > TimelineState.Instance.Duration)
            {
                shifted = TimelineState.Instance.Duration;
            }
            
            TimelineState.Instance.Position = shifted;
            TimelineState.Instance.AnchorPosition = shifted;
            TimelineState.Instance.SelectionStart = shifted;
            TimelineState.Instance.SelectionEnd = shifted;
            
            UpdateDispatcher.Instance.RaisePositionChanged(shifted);
            UpdateDispatcher.Instance.RaiseViewRefreshRequested();
            UpdateDispatcher.Instance.RaiseSelectionChanged();
            
            if (UpdateDispatcher.Instance.RaiseIsPlayingRequested())
            {
                UpdateDispatcher.Instance.RaiseSeekRequested(shifted);
            }
        }

        /// <summary>
        /// Fires once a second while a shuttle button is held. With holdStepTicks at 1, a tick that
        /// only counts alternates with a tick that doubles the speed, so the speed goes 2 → 4 after
        /// about 2 s and → 8 after about 4 s. After that, every second tick resends 8 to the
        /// player.
        /// </summary>
        private void holdTimer_Tick(object sender, System.EventArgs e )
        {
            if (this.holdTickCount >= this.holdStepTicks)
            {
                this.holdTickCount = 0;
                // The speed stops doubling at 8; the parameter is still raised on each step tick.
                if (this.holdSpeed < 8)
                {
                    this.holdSpeed *= 2;
                }
                UpdateDispatcher.Instance.RaisePlayerParameterChanged(holdSpeed);
            }
            else
            {
                this.holdTickCount++;
            }
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Builds the control tree. The two timers and the tooltip are created with the components
        /// container, so Dispose releases them through it. The main panel (Fill) is added before
        /// the header (Top) and the button row (Bottom); WinForms docks the later-added controls
        /// first, so the main panel takes the space left between them.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            System.ComponentModel.ComponentResourceManager resources = 
                new System.ComponentModel.ComponentResourceManager(typeof(HijackingManager));
            
            this.mainPanel = new System.Windows.Forms.Panel();
            this.trackPanel = new System.Windows.Forms.Panel();
            this.audioBars = new AudioBars();
            this.timingRuler = new TimingRuler();
            this.annotationPanel = new AnnotationPanel();
            this.hScrollBar = new System.Windows.Forms.HScrollBar();
            this.playBackTimer = new Timer(this.components);
            this.headerPanel = new HeaderPanel();
            this.timeLabel = new System.Windows.Forms.Label();
            this.playlistLabel = new System.Windows.Forms.Label();
            this.buttonPanel = new ButtonPanel();
            this.offsetButton = new System.Windows.Forms.Button();
            this.expandButton = new System.Windows.Forms.Button();
            this.timeShiftLeftButton = new System.Windows.Forms.Button();
            this.timeShiftRightButton = new System.Windows.Forms.Button();
            this.fullShiftRightButton = new System.Windows.Forms.Button();
            this.expandButton2 = new System.Windows.Forms.Button();
            this.normalizeButton = new System.Windows.Forms.Button();
            this.scrubCheckbox = new System.Windows.Forms.CheckBox();
            this.stopButton = new System.Windows.Forms.Button();
            this.pauseButton = new System.Windows.Forms.Button();
            this.playButton = new System.Windows.Forms.Button();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.holdTimer = new Timer(this.components);

            this.mainPanel.SuspendLayout();
            this.trackPanel.SuspendLayout();
            this.headerPanel.SuspendLayout();
            this.buttonPanel.SuspendLayout();
            this.SuspendLayout();

            // 
            // panel1
            // 
            this.mainPanel.BackColor = System.Drawing.SystemColors.AppWorkspace;
            this.mainPanel.Controls.Add(this.trackPanel);
            this.mainPanel.Controls.Add(this.annotationPanel);
            this.mainPanel.Controls.Add(this.hScrollBar);
            this.mainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainPanel.Location = new System.Drawing.Point(0, 33);
            this.mainPanel.Name = "ad";
            this.mainPanel.Size = new System.Drawing.Size(530, 224);
            this.mainPanel.TabIndex = 2;
            // 
            // panel8
            // 
            this.trackPanel.Controls.Add(this.audioBars);
            this.trackPanel.Controls.Add(this.timingRuler);
            this.trackPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.trackPanel.Location = new System.Drawing.Point(0, 36);
            this.trackPanel.Name = "aj";
            this.trackPanel.Size = new System.Drawing.Size(530, 171);
            this.trackPanel.TabIndex = 3;
            // 
            // audioBars1
            // 
            this.audioBars.Dock = System.Windows.Forms.DockStyle.Fill;
            this.audioBars.Location = new System.Drawing.Point(0, 18);
            this.audioBars.Name = "audioBars1";
            this.audioBars.Size = new System.Drawing.Size(530, 153);
            this.audioBars.TabIndex = 0;
            this.audioBars.Text = "audioBars1";
            // 
            // timingRuler1
            // 
            this.timingRuler.BackColor = System.Drawing.SystemColors.Control;
            this.timingRuler.Dock = System.Windows.Forms.DockStyle.Top;
            this.timingRuler.Location = new System.Drawing.Point(0, 0);
            this.timingRuler.Name = "timingRuler1";
            this.timingRuler.Size = new System.Drawing.Size(530, 18);
            this.timingRuler.TabIndex = 1;
            this.timingRuler.Text = "timingRuler1";
            //
            // panel4
            //
            this.annotationPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.annotationPanel.Location = new System.Drawing.Point(0, 0);
            this.annotationPanel.Name = "panel4";
            this.annotationPanel.Size = new System.Drawing.Size(530, 36);
            this.annotationPanel.TabIndex = 2;
            this.annotationPanel.Text = "panel4";
            // 
            // hScrollBar1
            // 
            this.hScrollBar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.hScrollBar.LargeChange = 100;
            this.hScrollBar.Location = new System.Drawing.Point(0, 207);
            this.hScrollBar.Name = "an";
            this.hScrollBar.Size = new System.Drawing.Size(530, 17);
            this.hScrollBar.TabIndex = 1;
            this.hScrollBar.Scroll += new System.Windows.Forms.ScrollEventHandler(this.hScrollBar_Scroll);
            // 
            // playBackTimer
            // 
            this.playBackTimer.Interval = 50;
            this.playBackTimer.Tick += new System.EventHandler(this.playBackTimer_Tick);
            // 
            // panel2
            // 
            this.headerPanel.Controls.Add(this.timeLabel);
            this.headerPanel.Controls.Add(this.playlistLabel);
            this.headerPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.headerPanel.Location = new System.Drawing.Point(0, 0);
            this.headerPanel.Name = "ao";
            this.headerPanel.Size = new System.Drawing.Size(530, 33);
            this.headerPanel.TabIndex = 4;
            // 
            // label3
            // 
            this.timeLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.timeLabel.BackColor = System.Drawing.Color.Transparent;
            this.timeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F,
                System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.timeLabel.ForeColor = System.Drawing.Color.White;
            this.timeLabel.Location = new System.Drawing.Point(402, 7);
            this.timeLabel.Name = "ap";
            this.timeLabel.Size = new System.Drawing.Size(122, 17);
            this.timeLabel.TabIndex = 1;
            this.timeLabel.Text = "00:00:00:000";
            this.timeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label4
            // 
            this.playlistLabel.AutoSize = true;
            this.playlistLabel.BackColor = System.Drawing.Color.Transparent;
            this.playlistLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F,
                System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.playlistLabel.ForeColor = System.Drawing.Color.White;
            this.playlistLabel.Location = new System.Drawing.Point(8, 7);
            this.playlistLabel.Name = "label4";
            this.playlistLabel.Size = new System.Drawing.Size(0, 17);
            this.playlistLabel.TabIndex = 0;
            // 
            // panel3
            // 
            this.buttonPanel.Controls.Add(this.offsetButton);
            this.buttonPanel.Controls.Add(this.expandButton);
            this.buttonPanel.Controls.Add(this.timeShiftLeftButton);
            this.buttonPanel.Controls.Add(this.timeShiftRightButton);
            this.buttonPanel.Controls.Add(this.fullShiftRightButton);
            this.buttonPanel.Controls.Add(this.expandButton2);
            this.buttonPanel.Controls.Add(this.normalizeButton);
            this.buttonPanel.Controls.Add(this.scrubCheckbox);
            this.buttonPanel.Controls.Add(this.stopButton);
            this.buttonPanel.Controls.Add(this.pauseButton);
            this.buttonPanel.Controls.Add(this.playButton);
            this.buttonPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.buttonPanel.Location = new System.Drawing.Point(0, 257);
            this.buttonPanel.Name = "aq";
            this.buttonPanel.Size = new System.Drawing.Size(530, 35);
            this.buttonPanel.TabIndex = 3;
            // 
            // offsetButton
            // 
            this.offsetButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.offsetButton.Image = ((System.Drawing.Image)(resources.GetObject("button4.Image")));
            this.offsetButton.Location = new System.Drawing.Point(274, 5);
            this.offsetButton.Name = "ar";
            this.offsetButton.Size = new System.Drawing.Size(36, 26);
            this.offsetButton.TabIndex = 4;
            this.toolTip.SetToolTip(this.offsetButton, "Offset");
            this.offsetButton.UseVisualStyleBackColor = true;
            this.offsetButton.Click += new System.EventHandler(this.offsetButton_Click);
            // 
            // expandButton
            // 
            this.expandButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.expandButton.Image = ((System.Drawing.Image)(resources.GetObject("button14.Image")));
            this.expandButton.Location = new System.Drawing.Point(322, 5);
            this.expandButton.Name = "as";
            this.expandButton.Size = new System.Drawing.Size(28, 26);
            this.expandButton.TabIndex = 5;
            this.toolTip.SetToolTip(this.expandButton, "Zoom Out");
            this.expandButton.UseVisualStyleBackColor = true;
            this.expandButton.Click += new System.EventHandler(this.expandButton_Click);
            // 
            // timeShiftLeftButton
            // 
            this.timeShiftLeftButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.timeShiftLeftButton.Image = ((System.Drawing.Image)(resources.GetObject("button7.Image")));
            this.timeShiftLeftButton.Location = new System.Drawing.Point(353, 5);
            this.timeShiftLeftButton.Name = "at";
            this.timeShiftLeftButton.Size = new System.Drawing.Size(24, 26);
            this.timeShiftLeftButton.TabIndex = 6;
            this.toolTip.SetToolTip(this.timeShiftLeftButton, "Previous Marker");
            this.timeShiftLeftButton.UseVisualStyleBackColor = true;
            this.timeShiftLeftButton.Click += new System.EventHandler(this.timeShiftLeftButton_Click);
            this.timeShiftLeftButton.MouseDown += new System.Windows.Forms.MouseEventHandler(this.timeShiftLeftButton_MouseDown);
            this.timeShiftLeftButton.MouseUp += new System.Windows.Forms.MouseEventHandler(this.timeShiftLeftButton_MouseUp); 
            // 
            // timeShiftRightButton
            // 
            this.timeShiftRightButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.timeShiftRightButton.Image = ((System.Drawing.Image)(resources.GetObject("button8.Image")));
            this.timeShiftRightButton.Location = new System.Drawing.Point(380, 5);
            this.timeShiftRightButton.Name = "au";
            this.timeShiftRightButton.Size = new System.Drawing.Size(24, 26);
            this.timeShiftRightButton.TabIndex = 7;
            this.toolTip.SetToolTip(this.timeShiftRightButton, "Next Marker");
            this.timeShiftRightButton.UseVisualStyleBackColor = true;
            this.timeShiftRightButton.Click += new System.EventHandler(this.timeShiftRightButton_Click);
            this.timeShiftRightButton.MouseDown += new System.Windows.Forms.MouseEventHandler(this.timeShiftRightButton_MouseDown);
            this.timeShiftRightButton.MouseUp += new System.Windows.Forms.MouseEventHandler(this.timeShiftRightButton_MouseUp);
            // 
            // fullShiftRightButton
            // 
            this.fullShiftRightButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.fullShiftRightButton.Image = ((System.Drawing.Image)(resources.GetObject("button10.Image")));
            this.fullShiftRightButton.Location = new System.Drawing.Point(406, 5);
            this.fullShiftRightButton.Name = "av";
            this.fullShiftRightButton.Size = new System.Drawing.Size(28, 26);
            this.fullShiftRightButton.TabIndex = 8;
            this.toolTip.SetToolTip(this.fullShiftRightButton, "Start of Lesson");
            this.fullShiftRightButton.UseVisualStyleBackColor = true;
            this.fullShiftRightButton.Click += new System.EventHandler(this.fullShiftRightButton_Click);
            // 
            // expandButton2
            //
            this.expandButton2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.expandButton2.Image = ((System.Drawing.Image)(resources.GetObject("button16.Image")));
            this.expandButton2.Location = new System.Drawing.Point(466, 5);
            this.expandButton2.Name = "aw";
            this.expandButton2.Size = new System.Drawing.Size(28, 26);
            this.expandButton2.TabIndex = 9;
            this.toolTip.SetToolTip(this.expandButton2, "Maximum Zoom");
            this.expandButton2.UseVisualStyleBackColor = true;
            this.expandButton2.Click += new System.EventHandler(this.expandButton2_Click);
            // 
            // normalizeButton
            //
            this.normalizeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.normalizeButton.Image = ((System.Drawing.Image)(resources.GetObject("button1.Image")));
            this.normalizeButton.Location = new System.Drawing.Point(496, 5);
            this.normalizeButton.Name = "ax";
            this.normalizeButton.Size = new System.Drawing.Size(28, 26);
            this.normalizeButton.TabIndex = 10;
            this.toolTip.SetToolTip(this.normalizeButton, "Normalize");
            this.normalizeButton.UseVisualStyleBackColor = true;
            this.normalizeButton.Click += new System.EventHandler(this.normalizeButton_Click);
            // 
            // scrubCheckbox
            // 
            this.scrubCheckbox.Appearance = System.Windows.Forms.Appearance.Button;
            this.scrubCheckbox.Image = ((System.Drawing.Image)(resources.GetObject("button17.Image")));
            this.scrubCheckbox.Location = new System.Drawing.Point(6, 5);
            this.scrubCheckbox.Name = "ay";
            this.scrubCheckbox.Size = new System.Drawing.Size(34, 26);
            this.scrubCheckbox.TabIndex = 0;
            this.toolTip.SetToolTip(this.scrubCheckbox, "Enable/Disable Scrub");
            this.scrubCheckbox.UseVisualStyleBackColor = true;
            this.scrubCheckbox.CheckedChanged += new System.EventHandler(this.scrubCheckbox_CheckedChanged);
            // 
            // stopButton
            // 
            this.stopButton.Image = ((System.Drawing.Image)(resources.GetObject("stopButton.Image")));
            this.stopButton.Location = new System.Drawing.Point(125, 5);
            this.stopButton.Name = "az";
            this.stopButton.Size = new System.Drawing.Size(32, 26);
            this.stopButton.TabIndex = 3;
            this.toolTip.SetToolTip(this.stopButton, "Stop");
            this.stopButton.UseVisualStyleBackColor = true;
            this.stopButton.Click += new System.EventHandler(this.stopButton_Click);
            // 
            // pauseButton
            // 
            this.pauseButton.Image = ((System.Drawing.Image)(resources.GetObject("pauseButton.Image")));
            this.pauseButton.Location = new System.Drawing.Point(92, 5);
            this.pauseButton.Name = "agA";
            this.pauseButton.Size = new System.Drawing.Size(31, 26);
            this.pauseButton.TabIndex = 2;
            this.toolTip.SetToolTip(this.pauseButton, "Pause");
            this.pauseButton.UseVisualStyleBackColor = true;
            this.pauseButton.Click += new System.EventHandler(this.pauseButton_Click);
            // 
            // playButton
            // 
            this.playButton.Image = ((System.Drawing.Image)(resources.GetObject("playButton.Image")));
            this.playButton.Location = new System.Drawing.Point(46, 5);
            this.playButton.Name = "agB";
            this.playButton.Size = new System.Drawing.Size(40, 26);
            this.playButton.TabIndex = 1;
            this.toolTip.SetToolTip(this.playButton, "Play");
            this.playButton.UseVisualStyleBackColor = true;
            this.playButton.Click += new System.EventHandler(this.playButton_Click);
            // holdTimer
            // 
            this.holdTimer.Interval = 1000;
            this.holdTimer.Tick += new System.EventHandler(this.holdTimer_Tick);
            // TimeHijackingManager
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.mainPanel);
            this.Controls.Add(this.headerPanel);
            this.Controls.Add(this.buttonPanel);
            this.Name = "ag";
            this.Size = new System.Drawing.Size(530, 292);
            this.mainPanel.ResumeLayout(false);
            this.trackPanel.ResumeLayout(false);
            this.headerPanel.ResumeLayout(false);
            this.headerPanel.PerformLayout();
            this.buttonPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
        // Form Fields
        private int holdSpeed;
        /// <summary>
        /// Number of count-only hold ticks between speed doublings; every assignment sets it to 1.
        /// </summary>
        private int holdStepTicks;
        /// <summary>
        /// Hold ticks counted since the last doubling; reset to 0 on press, on release and on each
        /// doubling.
        /// </summary>
        private int holdTickCount;
        /// <summary>
        /// True from a shuttle button's down until its up; it guards against restarting the ramp.
        /// </summary>
        private bool holding;
        /// <summary>
        /// Last scroll bar value read on the UI thread; GetScrollValue returns it to callers on
        /// other threads.
        /// </summary>
        private int scrollValue;
        /// <summary>
        /// Owns the timers and tooltip created in InitializeComponent; Dispose disposes it after
        /// detaching from the hub.
        /// </summary>
        private IContainer components;
        private Label playlistLabel;
        private Panel mainPanel;
        private ButtonPanel buttonPanel;
        private Button playButton;
        private Button stopButton;
        private Button pauseButton;
        private CheckBox scrubCheckbox;
        private Button normalizeButton;
        private Button expandButton2;
        private AudioBars audioBars;
        private HeaderPanel headerPanel;
        private Label timeLabel;
        private AnnotationPanel annotationPanel;
        private HScrollBar hScrollBar;
        private Timer playBackTimer;
        private Panel trackPanel;
        private TimingRuler timingRuler;
        private Button expandButton;
        private Button timeShiftLeftButton;
        private Button timeShiftRightButton;
        private Button fullShiftRightButton;
        private Button offsetButton;
        private ToolTip toolTip;
        private Timer holdTimer;
    }
}
