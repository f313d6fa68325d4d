/*
 * Routes calls between playback code and the GUI through one shared dispatcher object reached via
 * Instance. Each Raise or Get method checks whether its event has any handler and, if so, invokes
 * it synchronously on the caller's thread, passing the arguments through unchanged. Query methods
 * return the result of the last-added handler, or a fixed default (0, false, null or
 * TimeSpan.Zero) when nothing is subscribed. A call made before anyone subscribes is simply
 * dropped. The dispatcher keeps no state of its own besides the event lists and one lock object
 * that it hands out but never takes.
 */
using System;
using System.Collections.Generic;
using ZalriDor.TimeMorph;
using ZalriDor.TimeMorph.Trackview;
using A;

namespace VoiceAgain
{
	/// <summary>
	/// This is the class that manages communications between the playback code and the GUI.
	/// The GUI will subscribe to update events, and the playback code will call the function
	/// to cause updates.
	/// </summary>
	public sealed class UpdateDispatcher
	{
		/// <summary>
		/// The static field initializer creates this object once, when the type is first used. The
		/// runtime's type initialization makes that step thread-safe without an explicit lock.
		/// </summary>
		private static readonly UpdateDispatcher instance = new UpdateDispatcher();

		/// <summary>
		/// Private, so Instance is the only way to reach a dispatcher, and every subscriber and
		/// caller shares the same event lists.
		/// </summary>
		private UpdateDispatcher() { }

		public static UpdateDispatcher Instance
		{
			get { return instance; }
		}

		/// <summary>
		/// Readonly, so the same object is returned for the life of the process and all code that
		/// locks on it uses one identity.
		/// </summary>
		private readonly object syncRoot = new object();

		/// <summary>
		/// The lock that the playback code takes while it reads the shared selection.
		/// </summary>
		public object SyncRoot
		{
			// The dispatcher never locks this object itself, and the Raise methods run handlers
			// with no lock held, so any locking around shared data rests with callers and
			// handlers.
			get { return syncRoot; }
		}

		// The events that someone may subscribe to
		public event ScrollOffsetRequestedHandler ScrollOffsetRequested;
		/// <summary>
		/// Each event starts with no handlers (null). Adding handlers with += builds a multicast
		/// delegate that runs them in the order they were added.
		/// </summary>
		public event EndPlayRequestedHandler EndPlayRequested;
		public event PositionChangedHandler PositionChanged;
		public event ResetRequestedHandler ResetRequested;
		public event SelectionChangedHandler SelectionChanged;
		public event WaveDataRequestedHandler WaveDataRequested;
		public event PeaksReadyHandler PeaksReady;
		public event AS ASRaised;
		public event CurrentRecordingRequestedHandler CurrentRecordingRequested;
		public event StartPlayRequestedHandler StartPlayRequested;
		public event StepForwardRequestedHandler StepForwardRequested;
		public event PlayRequestedHandler PlayRequested;
		public event PositionRequestedHandler PositionRequested;
		public event PlayerCounterRequestedHandler PlayerCounterRequested;
		public event ScrubChangedHandler ScrubChanged;
		public event WaveformRefreshRequestedHandler WaveformRefreshRequested;
		public event ViewRefreshRequestedHandler ViewRefreshRequested;
		public event LoadProgressChangedHandler LoadProgressChanged;
		public event NoiseReductionFinishedHandler NoiseReductionFinished;
		public event AddAnnotationRequestedHandler AddAnnotationRequested;
		public event AnnotationAtRequestedHandler AnnotationAtRequested;
		public event SelectedAnnotationRequestedHandler SelectedAnnotationRequested;
		public event PreviousAnnotationRequestedHandler PreviousAnnotationRequested;
		public event NextAnnotationRequestedHandler NextAnnotationRequested;
		public event IsPlayingRequestedHandler IsPlayingRequested;
		public event AnnotationsChangedHandler AnnotationsChanged;
		public event EE EERaised;
		public event RemoveSelectedAnnotationRequestedHandler RemoveSelectedAnnotationRequested;
		public event IsRecordingRequestedHandler IsRecordingRequested;
		public event SeekRequestedHandler SeekRequested;
		public event StopPlaybackTimerRequestedHandler StopPlaybackTimerRequested;
		public event UE UERaised;
		public event StepBackwardRequestedHandler StepBackwardRequested;
		public event GoToStartRequestedHandler GoToStartRequested;
		public event SetPlayingRequestedHandler SetPlayingRequested;
		public event PE PERaised;
		public event TogglePlayingRequestedHandler TogglePlayingRequested;
		public event CE CERaised;
		public event GoToEndRequestedHandler GoToEndRequested;
		public event GoToPreviousMarkerRequestedHandler GoToPreviousMarkerRequested;
		public event GoToNextMarkerRequestedHandler GoToNextMarkerRequested;
		public event EditSelectedAnnotationRequestedHandler EditSelectedAnnotationRequested;
		public event ShowAnnotationListRequestedHandler ShowAnnotationListRequested;
		public event DecodeLimitReachedHandler DecodeLimitReached;
		public event FastForwardRequestedHandler FastForwardRequested;
		public event RepeatChangedHandler RepeatChanged;
		public event NoiseReductionProgressChangedHandler NoiseReductionProgressChanged;
		public event PlayBufferRequestedHandler PlayBufferRequested;
		public event DirtyChangedHandler DirtyChanged;
		public event ColorSchemeChangedHandler ColorSchemeChanged;
		public event ProcessCompletedHandler ProcessCompleted;
		public event StartPlaybackTimerRequestedHandler StartPlaybackTimerRequested;
		public event RecordingLoadedHandler RecordingLoaded;
		public event RewindRequestedHandler RewindRequested;
		public event SetSaveRangeRequestedHandler SetSaveRangeRequested;
		public event PlayerParameterChangedHandler PlayerParameterChanged;
		public event FocusChangedHandler FocusChanged;

		/// <summary>
		/// With several subscribers, every handler runs but only the value from the last one added
		/// is returned. With no subscriber, the result is 0, the offset of an unscrolled view.
		/// </summary>
		public int GetScrollOffset()
		{
			int scrollOffset = 0;

			// The null test keeps an event with no handlers from throwing a NullReferenceException
			// when it is invoked; every method below uses the same pattern.
			if (this.ScrollOffsetRequested != null)
				scrollOffset = this.ScrollOffsetRequested();

			return scrollOffset;
		}

		/// <summary>
		/// Void notifications like this one do nothing when no handler is attached. A handler that
		/// throws skips the handlers after it and sends the exception back to the caller.
		/// </summary>
		public void RaiseEndPlayRequested()
		{
			if (this.EndPlayRequested != null)
				this.EndPlayRequested();
		}

		/// <summary>
		/// The time is forwarded as is; nothing here clamps it to the length of a recording.
		/// </summary>
		public void RaisePositionChanged(TimeSpan time)
		{
			if (this.PositionChanged != null)
				this.PositionChanged(time);
		}

		public void RaiseResetRequested()
		{
			if (this.ResetRequested != null)
				this.ResetRequested();
		}

		public void RaiseSelectionChanged()
		{
			if (this.SelectionChanged != null)
				this.SelectionChanged();
		}

		/// <summary>
		/// All four integers reach the handlers unchanged; the dispatcher does not check that
		/// startGraph is at most endGraph or that channelIndex is in range.
		/// </summary>
		public void RaiseWaveDataRequested(PlaylistHolder holder, int channelIndex, int sampleGraphSize, int startGraph, int endGraph)
		{
			if (this.WaveDataRequested != null)
				this.WaveDataRequested(holder, channelIndex, sampleGraphSize, startGraph, endGraph);
		}

		/// <summary>
		/// The same dictionary reference goes to every handler, so a handler that modifies it
		/// changes what later handlers receive.
		/// </summary>
		public void RaisePeaksReady( Dictionary<int, ValueRange> data, int channel)
		{
			if (this.PeaksReady != null)
				this.PeaksReady(data, channel);
		}

		/// <summary>
		/// Returns TimeSpan.Zero when nothing is subscribed; with several handlers only the
		/// last-added handler's result is kept.
		/// </summary>
		public TimeSpan RaiseAS(PlaylistHolder playlist)
		{
			TimeSpan result = TimeSpan.Zero;

			if (this.ASRaised != null)
				result = this.ASRaised(playlist);

			return result;
		}

		/// <summary>
		/// Null comes back both when there is no subscriber and when the handler returns null, so
		/// callers must handle null in either case.
		/// </summary>
		public PlaylistHolder RaiseCurrentRecordingRequested()
		{
			PlaylistHolder result = null;

			if (this.CurrentRecordingRequested != null)
				result = this.CurrentRecordingRequested();

			return result;
		}

		public void RaiseStartPlayRequested(bool playAll)
		{
			if (this.StartPlayRequested != null)
				this.StartPlayRequested(playAll);
		}

		/// <summary>
		/// The pointer and format values pass straight through; the dispatcher neither reads nor
		/// frees the memory behind buffer, so the caller keeps it valid at least while the handlers
		/// run.
		/// </summary>
		public void RaisePlayBufferRequested(IntPtr buffer, int buffSize, bool repeat, int bitdepth, int channels, int sampleRate)
		{
			if (this.PlayBufferRequested != null)
				this.PlayBufferRequested(buffer, buffSize, repeat, bitdepth, channels, sampleRate);
		}

		public void RaisePlayRequested()
		{
			if (this.PlayRequested != null)
				this.PlayRequested();
		}

		public void RaiseStepForwardRequested()
		{
			if (this.StepForwardRequested != null)
				this.StepForwardRequested();
		}

		/// <summary>
		/// TimeSpan.Zero is returned with no subscriber, which looks the same as a real position at
		/// the very start.
		/// </summary>
		public TimeSpan RaisePositionRequested()
		{
			TimeSpan result = TimeSpan.Zero;

			if (this.PositionRequested != null)
				result = this.PositionRequested();

			return result;
		}

		/// <summary>
		/// The argument is only forwarded. With no subscriber the result is 0, not value; for
		/// example, RaisePlayerCounterRequested(5) returns 0.
		/// </summary>
		public int RaisePlayerCounterRequested(int value)
		{
			int result = 0;

			if (this.PlayerCounterRequested != null)
				result = this.PlayerCounterRequested(value);

			return result;
		}

		/// <summary>
		/// sender is passed through unchanged, null included.
		/// </summary>
		public void RaiseScrubChanged(object sender, bool scrubOn)
		{
			if (this.ScrubChanged != null)
				this.ScrubChanged(sender, scrubOn);
		}

		public void RaiseWaveformRefreshRequested()
		{
			if (this.WaveformRefreshRequested != null)
				this.WaveformRefreshRequested();
		}

		public void RaiseViewRefreshRequested()
		{
			if (this.ViewRefreshRequested != null)
				this.ViewRefreshRequested();
		}

		/// <summary>
		/// progress and message are neither range-checked nor null-checked here.
		/// </summary>
		public void RaiseLoadProgressChanged(int progress, string message)
		{
			if (this.LoadProgressChanged != null)
				this.LoadProgressChanged(progress, message);
		}

		public void RaiseNoiseReductionFinished(PlaylistHolder holder)
		{
			if (this.NoiseReductionFinished != null)
				this.NoiseReductionFinished(holder);
		}

		/// <summary>
		/// false covers both the case of no subscriber and a handler that returned false, so the
		/// result alone cannot tell them apart.
		/// </summary>
		public bool RaiseAddAnnotationRequested(TimeSpan start, TimeSpan end)
		{
			bool result = false;

			if (this.AddAnnotationRequested != null)
				result = this.AddAnnotationRequested(start, end);

			return result;
		}

		/// <summary>
		/// Returns false when no one has subscribed, the same default as RaiseAddAnnotationRequested.
		/// </summary>
		public bool RaiseAnnotationAtRequested( TimeSpan time)
		{
			bool result = false;

			if (this.AnnotationAtRequested != null)
				result = this.AnnotationAtRequested(time);

			return result;
		}

		/// <summary>
		/// null is returned both when there is no subscriber and when the handler returns null.
		/// </summary>
		public AnnotationItem RaiseSelectedAnnotationRequested()
		{
			AnnotationItem result = null;

			if (this.SelectedAnnotationRequested != null)
				result = this.SelectedAnnotationRequested();

			return result;
		}

		/// <summary>
		/// time is forwarded unchanged, and the result is null when no handler is attached.
		/// </summary>
		public AnnotationItem RaisePreviousAnnotationRequested(TimeSpan time)
		{
			AnnotationItem result = null;

			if (this.PreviousAnnotationRequested != null)
				result = this.PreviousAnnotationRequested(time);

			return result;
		}

		public AnnotationItem RaiseNextAnnotationRequested(TimeSpan time)
		{
			AnnotationItem result = null;

			if (this.NextAnnotationRequested != null)
				result = this.NextAnnotationRequested(time);

			return result;
		}

		/// <summary>
		/// With no subscriber this reports false, so playback reads as not playing until a handler
		/// is attached.
		/// </summary>
		public bool RaiseIsPlayingRequested()
		{
			bool result = false;

			if (this.IsPlayingRequested != null)
				result = this.IsPlayingRequested();

			return result;
		}

		public void RaiseAnnotationsChanged()
		{
			if (this.AnnotationsChanged != null)
				this.AnnotationsChanged();
		}

		public void RaiseEE()
		{
			if (this.EERaised != null)
				this.EERaised();
		}

		/// <summary>
		/// false when nothing is subscribed, so a caller sees the same result as a removal that did
		/// not happen.
		/// </summary>
		public bool RaiseRemoveSelectedAnnotationRequested()
		{
			bool result = false;

			if (this.RemoveSelectedAnnotationRequested != null)
				result = this.RemoveSelectedAnnotationRequested();

			return result;
		}

		/// <summary>
		/// Defaults to false with no subscriber, which reads the same as not recording.
		/// </summary>
		public bool RaiseIsRecordingRequested()
		{
			bool result = false;

			if (this.IsRecordingRequested != null)
				result = this.IsRecordingRequested();

			return result;
		}

		/// <summary>
		/// time is forwarded without any check against the recording's bounds.
		/// </summary>
		public void RaiseSeekRequested( TimeSpan time)
		{
			if (this.SeekRequested != null)
				this.SeekRequested(time);
		}

		public void RaiseStopPlaybackTimerRequested()
		{
			if (this.StopPlaybackTimerRequested != null)
				this.StopPlaybackTimerRequested();
		}

		public void RaiseUE()
		{
			if (this.UERaised != null)
				this.UERaised();
		}

		public void RaiseStepBackwardRequested()
		{
			if (this.StepBackwardRequested != null)
				this.StepBackwardRequested();
		}

		public void RaiseGoToStartRequested()
		{
			if (this.GoToStartRequested != null)
				this.GoToStartRequested();
		}

		/// <summary>
		/// enable is forwarded as given; the dispatcher does not compare it with the current
		/// playing state.
		/// </summary>
		public void RaiseSetPlayingRequested(bool enable)
		{
			if (this.SetPlayingRequested != null)
				this.SetPlayingRequested(enable);
		}

		public void RaisePE(int value)
		{
			if (this.PERaised != null)
				this.PERaised(value);
		}

		public void RaiseTogglePlayingRequested()
		{
			if (this.TogglePlayingRequested != null)
				this.TogglePlayingRequested();
		}

		public void RaiseCE(int value)
		{
			if (this.CERaised != null)
				this.CERaised(value);
		}

		public void RaiseGoToEndRequested()
		{
			if (this.GoToEndRequested != null)
				this.GoToEndRequested();
		}

		public void RaiseGoToPreviousMarkerRequested()
		{
			if (this.GoToPreviousMarkerRequested != null)
				this.GoToPreviousMarkerRequested();
		}

		public void RaiseGoToNextMarkerRequested()
		{
			if (this.GoToNextMarkerRequested != null)
				this.GoToNextMarkerRequested();
		}

		public void RaiseEditSelectedAnnotationRequested()
		{
			if (this.EditSelectedAnnotationRequested != null)
				this.EditSelectedAnnotationRequested();
		}

		public void RaiseShowAnnotationListRequested()
		{
			if (this.ShowAnnotationListRequested != null)
				this.ShowAnnotationListRequested();
		}

		public void RaiseDecodeLimitReached()
		{
			if (this.DecodeLimitReached != null)
				this.DecodeLimitReached();
		}

		public void RaiseFastForwardRequested()
		{
			if (this.FastForwardRequested != null)
				this.FastForwardRequested();
		}

		/// <summary>
		/// sender and repeatOn are forwarded unchanged, null sender included.
		/// </summary>
		public void RaiseRepeatChanged(object sender, bool repeatOn)
		{
			if (this.RepeatChanged != null)
				this.RepeatChanged(sender, repeatOn);
		}

		/// <summary>
		/// progress and task pass through without range or null checks.
		/// </summary>
		public void RaiseNoiseReductionProgressChanged(int progress, string task)
		{
			if (this.NoiseReductionProgressChanged != null)
				this.NoiseReductionProgressChanged(progress, task);
		}

		/// <summary>
		/// Raised with the given flag even when it equals the previous one, because the dispatcher
		/// keeps no earlier value to compare against.
		/// </summary>
		public void RaiseDirtyChanged(bool dirty)
		{
			if (this.DirtyChanged != null)
				this.DirtyChanged(dirty);
		}

		/// <summary>
		/// scheme is forwarded as is, with no check that it is a defined enum value.
		/// </summary>
		public void RaiseColorSchemeChanged( ColorSchemeType scheme)
		{
			if (this.ColorSchemeChanged != null)
				this.ColorSchemeChanged(scheme);
		}

		/// <summary>
		/// error and message arrive together in one call; message is not null-checked.
		/// </summary>
		public void RaiseProcessCompleted(bool error, string message)
		{
			if (this.ProcessCompleted != null)
				this.ProcessCompleted(error, message);
		}

		public void RaiseStartPlaybackTimerRequested()
		{
			if (this.StartPlaybackTimerRequested != null)
				this.StartPlaybackTimerRequested();
		}

		public void RaiseRecordingLoaded(PlaylistHolder holder)
		{
			if (this.RecordingLoaded != null)
				this.RecordingLoaded(holder);
		}

		public void RaiseRewindRequested()
		{
			if (this.RewindRequested != null)
				this.RewindRequested();
		}

		public void RaiseSetSaveRangeRequested()
		{
			if (this.SetSaveRangeRequested != null)
				this.SetSaveRangeRequested();
		}

		/// <summary>
		/// resampleFactor is forwarded without a range check, so zero or negative values reach the
		/// handlers as is.
		/// </summary>
		public void RaisePlayerParameterChanged(int resampleFactor)
		{
			if (this.PlayerParameterChanged != null)
				this.PlayerParameterChanged(resampleFactor);
		}

		/// <summary>
		/// Like every notification here, the flag is passed through and the call is dropped when no
		/// handler is attached.
		/// </summary>
		public void RaiseFocusChanged(bool isFocused)
		{
			if (this.FocusChanged != null)
				this.FocusChanged(isFocused);
		}
	}
}
