/*
 * Names the stored preference keys. Members take implicit values from zero in declaration order,
 * so AppLocation is 0 and EnableUpdate is 57. Inserting or reordering members shifts every later
 * value, which matters wherever these are stored as numbers.
 */
namespace ZalriDor.TimeMorph
{
    public enum PrefKey
    {
        AppLocation,
        AppSize,
        AppMinSize,
        AppWindowState,
        RepeatToggleState,
        RenderFolder,
        RenderFormatType,
        RenderFormatString,
        /// <summary>
        /// MRU1 to MRU6 are consecutive (8 to 13), so slot n is MRU1 plus n minus 1.
        /// </summary>
        MRU1,
        MRU2,
        MRU3,
        MRU4,
        MRU5,
        MRU6,
        LoadLastProject,
        ShowTOD,
        ColorScheme,
        TempFolder,
        DeleteTempFiles,
        SmartTime,
        GlobalVolume,
        GlobalPan,
        TipOfDayIndex,
        CheckForUpdateLastVersion,
        PedalOn,
        PedalPlayKey,
        PedalRewindKey,
        PedalFastForwardKey,
        SystemControl,
        PedalLock,
        TopMostApp,
        AutoRewind,
        AutoRewindIntervalMode,
        AutoRewindIntervalValue,
        InstantReplayValue,
        ExclusiveKeystrokeCapture,
        SlowSpeed,
        FastSpeed,
        ScrubEnabled,
        SkipSilence,
        PlayWhileRecording,
        ShowToolbar,
        RecordingFolder,
        Feedback,
        SpeedOverlay,
        LowerLimit,
        UpperLimit,
        InstantForward,
        InstantPaceTimeLimit,
        ScanDuration,
        PopFrequency,
        KeypadControl,
        SkipLogo,
        OverrideCompanion,
        PatientUrl,
        ProjectUrl,
        PhrasesUrl,
        EnableUpdate
    }
}
