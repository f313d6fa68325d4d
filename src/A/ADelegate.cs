/*
 * Declares delegate types only, with no code that runs; each fixes the parameter and return shape
 * that a callback must match. Many take no arguments and return void. Others return a bool,
 * TimeSpan, int, PlaylistHolder or AnnotationItem, which lets the raiser read an answer back.
 * Several share a signature but remain separate types, so one method can fit any of them while an
 * instance of one cannot be assigned to another.
 */
namespace A
{
    using ZalriDor.TimeMorph;
    using System;
    using System.Collections.Generic;

    public delegate System.TimeSpan AS(PlaylistHolder holder);
    public delegate void SetPlayingRequestedHandler(bool enable);
    public delegate void StartPlayRequestedHandler(bool playAll);
    public delegate void CE(int increment);
    public delegate void StepForwardRequestedHandler();
    /// <summary>
    /// When several handlers are attached, invoking a delegate that returns a value yields only the
    /// last handler's result, so this bool reflects one handler.
    /// </summary>
    public delegate bool RemoveSelectedAnnotationRequestedHandler();
    public delegate void PositionChangedHandler(TimeSpan time);
    public delegate void EndPlayRequestedHandler();
    public delegate void ProcessCompleteHandler(bool error, string message);
    public delegate void SeekRequestedHandler(TimeSpan time);
    public delegate void SelectionChangedHandler();
    public delegate bool AddAnnotationRequestedHandler(TimeSpan time, TimeSpan timeEnd);
    public delegate void PlayRequestedHandler();
    public delegate bool AnnotationAtRequestedHandler(TimeSpan time);
    public delegate TimeSpan PositionRequestedHandler();
    public delegate ZalriDor.TimeMorph.Trackview.AnnotationItem NextAnnotationRequestedHandler(TimeSpan time);
    public delegate void WaveformRefreshRequestedHandler();
    /// <summary>
    /// Has the same single-int signature as CE but is a distinct type, so neither can be assigned
    /// to the other.
    /// </summary>
    public delegate void PE(int increment);
    public delegate bool IsPlayingRequestedHandler();
    public delegate ZalriDor.TimeMorph.Trackview.AnnotationItem PreviousAnnotationRequestedHandler(TimeSpan time);
    public delegate void GoToPreviousMarkerRequestedHandler();
    public delegate void AnnotationsChangedHandler();
    public delegate void GoToNextMarkerRequestedHandler();
    public delegate void UE();
    public delegate void ViewRefreshRequestedHandler();
    public delegate bool IsRecordingRequestedHandler();
    public delegate void StopPlaybackTimerRequestedHandler();
    public delegate void LoadProgressChangedHandler(int progress, string message);
    public delegate void NoiseReductionFinishedHandler(PlaylistHolder holder);
    public delegate void StepBackwardRequestedHandler();
    public delegate void GoToStartRequestedHandler();
    public delegate void FileProgressHandler(int progress, string sourceFile, string destinationFile);
    /// <summary>
    /// Has the same shape as ProcessCompleteHandler, yet an instance of one cannot be passed where
    /// the other type is expected.
    /// </summary>
    public delegate void ProcessCompletedHandler(bool error, string message);
    public delegate void RewindRequestedHandler();
    public delegate ZalriDor.TimeMorph.Trackview.AnnotationItem SelectedAnnotationRequestedHandler();
    public delegate PlaylistHolder CurrentRecordingRequestedHandler();
    public delegate void ColorSchemeChangedHandler(ColorSchemeType type);
    /// <summary>
    /// RepeatChangedHandler and ScrubChangedHandler have the same signature but stay separate
    /// types and cannot be assigned to each other.
    /// </summary>
    public delegate void RepeatChangedHandler(object sender, bool repeatOn);
    public delegate void ScrubChangedHandler(object sender, bool scrubOn);
    public delegate void RecordingLoadedHandler(PlaylistHolder holder);
    public delegate int ScrollOffsetRequestedHandler();
    /// <summary>
    /// Audio arrives as an unmanaged pointer plus size and format values; an IntPtr carries no
    /// length, so buffSize is the only bound a handler receives.
    /// </summary>
    public delegate void PlayBufferRequestedHandler(IntPtr buffer, int buffSize, bool repeat, int bitdepth, int channels, int sampleRate);
    /// <summary>
    /// The dictionary holds one channel's data, keyed by int, and the channel index travels
    /// separately, so each call covers a single channel.
    /// </summary>
    public delegate void PeaksReadyHandler(Dictionary<int, VoiceAgain.ValueRange> data, int channel);
    public delegate void PlayerParameterChangedHandler(int resampleFactor);
    public delegate void FocusChangedHandler(bool isFocused);
    public delegate void DirtyChangedHandler(bool dirty);
    public delegate void EE();
    public delegate void TogglePlayingRequestedHandler();
    public delegate void GoToEndRequestedHandler();
    public delegate void WaveDataRequestedHandler(PlaylistHolder holder, int channelIndex, int sampleGraphSize, int startGraph, int endGraph);
    public delegate void EditSelectedAnnotationRequestedHandler();
    public delegate int PlayerCounterRequestedHandler(int channel);
    public delegate void StartPlaybackTimerRequestedHandler();
    public delegate void ShowAnnotationListRequestedHandler();
    public delegate void NoiseReductionProgressChangedHandler(int progress, string task);
    public delegate void SetSaveRangeRequestedHandler();
    public delegate void ResetRequestedHandler();
    public delegate void DecodeLimitReachedHandler();
    public delegate void FastForwardRequestedHandler();
}
