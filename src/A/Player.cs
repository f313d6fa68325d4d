/*
 * Drives an AudioPlayer in answer to UpdateDispatcher requests, all subscribed in the constructor.
 * The requests cover play, seek, shuttle, rewind, stop, save range, shuttle speed, and position
 * and status queries. Playback reads the holder's temp PCM file from the configured TempFolder.
 * OpenPlayback turns TimelineState times into byte offsets through BytesPerSecond, aligns them
 * down to 4 bytes, picks the player mode from m_Mode, and opens the player with a callback that
 * stops playback when it ends. The holder's envelope is pinned with a GCHandle and its address
 * passed to the player. At most one such handle is kept in m_EnvelopeHandle and freed before
 * another is taken. Around each start, the recorder and PCM writer are opened with the holder's
 * format and closed again.
 */
using System;
using System.IO;
using System.Threading;
using System.Runtime.InteropServices;

using System.Windows.Forms;
using VoiceAgain;
using ZalriDor.TimeMorph;


namespace A
{
    public sealed class Player
    {
        public Player(Form form)
        {
            m_Seek = TimeSpan.Zero;
            m_PlayStarted = DateTime.MinValue;
            m_MasterVolume = 1;
            m_MergeGain = 1;
            // m_Player must exist before the property setters below run: Repeat and MergeMix call
            // into it without a null check.
            m_Form = form;
            m_Player = new AudioPlayer();
            m_Recorder = new AudioRecorder();
            m_PcmFileWriter = new PcmFileWriter();
            MasterVolume = 1;
            MergeGain = 1;
            MergeMix = false;
            Repeat = false;
            PlaySelection = false;
            EnvelopeEnable = false;
            // The callback is kept in a field so that the same delegate instance is passed to
            // every Open call.
            m_NDLocalCallback = new PlaybackEndedCallback(OnPlaybackEnded);
            UpdateDispatcher hub = UpdateDispatcher.Instance;
            hub.SeekRequested += Seek;
            hub.StartPlayRequested += StartPlay;
            hub.PlayBufferRequested += QueueBuffer;
            hub.FastForwardRequested += StartFastForward;
            hub.RewindRequested += StartRewind;
            hub.EndPlayRequested += EndPlay;
            hub.SetSaveRangeRequested += SetSaveRange;
            hub.PlayerParameterChanged += SetPlayerParameter;
            hub.PositionRequested += GetPosition;
            hub.PlayerCounterRequested += GetPlayerCounter;
            hub.IsPlayingRequested += ReportPlaying;
            hub.IsRecordingRequested += ReportRecording;
            hub.RepeatChanged += OnRepeatChanged;
            hub.ScrubChanged += OnEnvelopeEnableChanged;
        }

        #region Public Property

        /// <summary>
        /// The value is kept even without a player and pushed to it when one exists.
        /// </summary>
        public float MasterVolume
        {
            get
            {
                return m_MasterVolume;
            }
            set
            {
                m_MasterVolume = value;
                if (m_Player != null)
                {
                    m_Player.SetMasterVolume(m_MasterVolume);
                }
            }
        }

        public bool Repeat
        {
            get { return m_IsRepeat; }
            set
            {
                m_IsRepeat = value;
                m_Player.SetRepeat(m_IsRepeat);
            }
        }

        /// <summary>
        /// The value is forwarded only while playing with a play file loaded; otherwise it is only
        /// stored.
        /// </summary>
        public float NRVolume
        {
            get { return m_PlaybackNrVolume; }
            set
            {
                m_PlaybackNrVolume = value;
                if (IsPlaying())
                {
                    if (BufferedFile.GetBF.PlayFile != null)
                    {
                        m_Player.SetNRVolume(value);
                    }
                }
            }
        }

        /// <summary>
        /// When not playing, only the flag changes; OpenPlayback reads it at the next start. While
        /// playing, enabling pins a fresh envelope array, and disabling calls VV and releases the
        /// pinned one.
        /// </summary>
        public bool EnvelopeEnable
        {
            get { return m_EnvelopeEnable; }
            set
            {
                m_EnvelopeEnable = value;
                if (m_EnvelopeEnable)
                {
                    if (IsPlaying())
                    {
                        if (BufferedFile.GetBF.PlayFile != null)
                        {
                            // The previous pinned envelope is freed once the player holds the new
                            // one, so only one handle is kept and none leaks across toggles.
                            GCHandle previous = m_EnvelopeHandle;
                            float[] array = BufferedFile.GetBF.PlayFile.TDEnvelope.ToArray();
                            m_EnvelopeHandle = GCHandle.Alloc(array, GCHandleType.Pinned);
                            m_Player.SetEnvelope(m_EnvelopeHandle.AddrOfPinnedObject(), BufferedFile.GetBF.PlayFile.TDEnvelope.Count);
                            if (previous.IsAllocated)
                            {
                                previous.Free();
                            }
                        }
                    }
                }
                else
                {
                    if (IsPlaying())
                    {
                        if (BufferedFile.GetBF.PlayFile != null)
                        {
                            m_Player.VV();
                            if (m_EnvelopeHandle.IsAllocated)
                            {
                                m_EnvelopeHandle.Free();
                            }
                        }
                    }
                }
            }
        }

        public bool PlaySelection
        {
            get { return m_IsPlaySelection; }
            set { m_IsPlaySelection = value; }
        }

        /// <summary>
        /// Gain and mix are always sent together, so each setter resends the other's current value.
        /// </summary>
        public float MergeGain
        {
            get { return m_MergeGain; }
            set
            {
                m_MergeGain = value;
                if (m_Player != null)
                {
                    m_Player.SetMerge(m_MergeGain, m_MergeMix);
                }
            }
        }
        public bool MergeMix
        {
            get { return m_MergeMix; }
            set
            {
                m_MergeMix = value;
                m_Player.SetMerge(m_MergeGain, m_MergeMix);
            }
        }

        #endregion

        bool ReportPlaying()
        {
            return IsPlaying();
        }

        bool ReportRecording()
        {
            return IsRecording();
        }

        private void Seek(TimeSpan seek)
        {
            m_Mode = PlayMode.Play;
            Play(seek);
        }

        // Private events...
        #region Events

        void OnRepeatChanged(object sender, bool repeatOn)
        {
            Repeat = repeatOn;
        }

        void OnEnvelopeEnableChanged(object sender, bool arg)
        {
            EnvelopeEnable = arg;
        }

        /// <summary>
        /// The flag set first is what IsRecording reports until EndPlay clears it. The call does
        /// nothing if the player is already playing in Play mode. With seek, the cursor and anchor
        /// go to zero and no selection is used. Without seek, selection play lets OpenPlayback use
        /// a selection containing the anchor. Any other running mode is stopped before restarting.
        /// </summary>
        void StartPlay(bool seek)
        {
            m_IsPlayStartingOrStopping = true;

            if (!IsPlaying() || m_Mode != PlayMode.Play)
            {
                if (seek)
                {
                    PlaySelection = false;
                    TimelineState.Instance.AnchorPosition = TimeSpan.Zero;
                    TimelineState.Instance.Position = TimelineState.Instance.AnchorPosition;
                }
                else
                {
                    PlaySelection = true;
                }
                if (IsPlaying())
                {
                    StopPlayback();
                }
                m_Mode = PlayMode.Play;
                StartPlayback();
            }
        }

        private void QueueBuffer(IntPtr data, int size, bool repeat, int bitDepth, int channels, int sampleRate)
        {
            m_Player.PlayBuffer(data, size, repeat, bitDepth, channels, sampleRate);
        }


        /// <summary>
        /// Record mode makes OpenPlayback play from the cursor to the end in shuttle mode. The
        /// player is stopped only if it was running in another mode, but playback is always
        /// restarted.
        /// </summary>
        void StartFastForward()
        {
            if (IsPlaying())
            {
                if (PlayMode.Record != m_Mode)
                {
                    m_Player.Stop();
                }
            }
            m_Mode = PlayMode.Record;
            StartPlayback();
        }

        /// <summary>
        /// RecordStart mode makes OpenPlayback play from zero up to the cursor in rewind mode.
        /// </summary>
        void StartRewind()
        {
            if (IsPlaying())
            {
                if (PlayMode.RecordStart != m_Mode)
                {
                    m_Player.Stop();
                }
            }
            m_Mode = PlayMode.RecordStart;
            StartPlayback();
        }

        void SetPlayerParameter(int value)
        {
            if (m_Player != null)
            {
                m_Player.SetShuttleSpeed(value);
            }
        }

        void EndPlay()
        {
            m_IsPlayStartingOrStopping = false;
            StopPlayback();
        }

        #region MakeSaveFile

        /// <summary>
        /// This converts the selection into a byte range. A backward selection is swapped first. At
        /// 88200 bytes per second, a start of 0.25 s gives 22050, aligned down to 22048. An empty
        /// selection (start equals end) runs to the end of the temp file. The end is capped at the
        /// file length and also aligned to 4.
        /// </summary>
        void SetSaveRange()
        {
            TimeSpan start = TimelineState.Instance.SelectionStart, end = TimelineState.Instance.SelectionEnd;
            ZalriDor.TimeMorph.PlaylistHolder holder = BufferedFile.GetBF.PlayFile;
            int speed = holder.BytesPerSecond;
            if (end < start)
            {
                TimeSpan swap = end;
                end = start;
                start = swap;
            }
            long from = (long)(start.TotalSeconds * speed);
            from -= from % 4;
            string path = Path.Combine(ConfigSettings.Instance.TempFolder, holder.TempFile);
            FileInfo info = new FileInfo(path);
            long size = info.Length;
            long to = size;
            if (end != start)
            {
                to = (long)(end.TotalSeconds * speed);
            }
            to = Math.Min(to, size);
            to -= to % 4;
            m_Player.SetRange(from, to);
        }

        #endregion

        #endregion
        /// <summary>
        /// This converts the player's byte position back to time. For example, 176400 bytes at
        /// 88200 bytes per second is 2 s.
        /// </summary>
        private TimeSpan GetPosition()
        {
            return TimeSpan.FromSeconds((double)m_Player.GetPosition() / BufferedFile.GetBF.PlayFile.BytesPerSecond);
        }

        /// <summary>
        /// A which of 0 returns the byte position; any other value returns the VV result. Both give
        /// 0 when there is no player.
        /// </summary>
        private int GetPlayerCounter(int which)
        {
            if (which == 0)
            {
                if (m_Player != null)
                {
                    return m_Player.GetPosition();
                }
            }
            else
            {
                if (m_Player != null)
                {
                    return m_Player.VV();
                }
            }
            return 0;
        }

        void OnPlaybackEnded()
        {
            StopPlayback();
        }

        /// <summary>
        /// The anchor is set to start, so with PlaySelection on, a selection is played only if
        /// start lies inside it.
        /// </summary>
        public void Play(TimeSpan start)
        {
            m_IsRecording = true;
            StopPlayback();
            TimelineState.Instance.Position = start;
            TimelineState.Instance.AnchorPosition = start;


            PlaySelection = true;
            m_Mode = PlayMode.Play;
            StartPlayback();
        }


        /// <summary>
        /// IsPlaying treats any nonzero YV result as playing. It is false when there is no player.
        /// </summary>
        public bool IsPlaying()
        {
            bool bOut = false;
            if (m_Player != null)
            {
                bOut = m_Player.YV() != 0;
            }
            return bOut;
        }

        /// <summary>
        /// This reports the start/stop flag set by StartPlay and cleared by EndPlay, not the
        /// recorder's own state.
        /// </summary>
        public bool IsRecording()
        {
            return m_IsPlayStartingOrStopping;
        }

        void StartPlayback()
        {
            RunPlayback();
        }

        public void StopPlayback()
        {
            StopPlayer();
        }

        public void SetPlayerVolume(float vol)
        {
            if (m_Player != null)
            {
                m_Player.SetVolume(vol);
            }
        }

        public void SetPlayerLevel(float vol)
        {
            if (m_Player != null)
            {
                m_Player.SetLevel(vol);
            }
        }

        /// <summary>
        /// Playback starts only when there is a PlayFile, its Filepath exists, and its temp file
        /// exists in TempFolder. Every exception is caught and dropped, so a failed start simply
        /// leaves nothing playing. The recorder and writer are closed in finally once OpenPlayback
        /// returns.
        /// </summary>
        void RunPlayback()
        {
            ZalriDor.TimeMorph.PlaylistHolder holder = BufferedFile.GetBF.PlayFile;
            if (holder != null)
            {
                if (System.IO.File.Exists(holder.Filepath))
                {
                    try
                    {
                        bool rc;
                        rc = m_Recorder.Open(holder.BitDepth, holder.Channels, holder.SampleRate);
                        rc = m_PcmFileWriter.Open(holder.BitDepth, holder.Channels, holder.SampleRate);
                        string path = System.IO.Path.Combine(ConfigSettings.Instance.TempFolder, holder.TempFile);
                        if (System.IO.File.Exists(path))
                        {
                            bool pc = false;
                            try
                            {
                                m_Seek = TimelineState.Instance.Position;
                                // The cursor is read while holding the dispatcher's SyncRoot. The
                                // ref flag makes finally exit only when the lock was actually
                                // taken.
                                Monitor.Enter(UpdateDispatcher.Instance.SyncRoot, ref pc);
                            }
                            finally
                            {
                                if (pc)
                                {
                                    Monitor.Exit(UpdateDispatcher.Instance.SyncRoot);
                                }
                            }
                            int bps = holder.Channels;
                            OpenPlayback(holder);
                        }
                    }
                    catch (ThreadInterruptedException)
                    {
                    }
                    catch (ThreadAbortException)
                    {
                    }
                    catch
                    {
                    }
                    finally
                    {
                        m_Recorder.Close();
                        m_PcmFileWriter.Close();
                        if (m_IsRecording)
                        {
                            m_IsRecording = false;
                        }
                    }
                }
            }
        }

        void StopPlayer()
        {
            // The playback timer is told to stop before the player, and the lock on the player
            // object keeps Stop from overlapping other code that locks it.
            UpdateDispatcher.Instance.RaiseStopPlaybackTimerRequested();
            bool pc = false; AudioPlayer gm = null;
            if (m_Player != null)
            {
                try
                {
                    Monitor.Enter(gm = m_Player, ref pc);
                    m_Player.Stop();
                }
                finally
                {
                    if (pc)
                    {
                        Monitor.Exit(gm);
                    }
                }
            }
        }

        /// <summary>
        /// This does the same as the dispatcher-driven QueueBuffer, but is public and checks for a
        /// missing player.
        /// </summary>
        public void PlayBuffer(IntPtr data, int size, bool repeat, int bitDepth, int channels, int sampleRate)
        {
            
            if (m_Player != null)
            {
                m_Player.PlayBuffer(data, size, repeat, bitDepth, channels, sampleRate);
            }
        }

        /// <summary>
        /// By default the range runs from the cursor to Duration. Selection play narrows it to the
        /// selection, in sorted order, when the anchor lies inside it: a selection dragged from 5 s
        /// back to 2 s with the anchor at 3 s plays 2..5 s. Record and RecordStart then override
        /// the range completely.
        /// </summary>
        void OpenPlayback(ZalriDor.TimeMorph.PlaylistHolder holder)
        {
            string path = System.IO.Path.Combine(ConfigSettings.Instance.TempFolder, holder.TempFile);

            if (System.IO.File.Exists(path))
            {
                TimeSpan start = TimelineState.Instance.Position, end = TimelineState.Instance.Duration;
                
                

                // A selection, in whichever direction it was dragged, is played only when the
                // cursor lies inside it; otherwise playback starts from the cursor.
                if (PlaySelection)
                {
                    TimeSpan low = TimelineState.Instance.SelectionStart <= TimelineState.Instance.SelectionEnd ? TimelineState.Instance.SelectionStart : TimelineState.Instance.SelectionEnd;
                    TimeSpan high = TimelineState.Instance.SelectionStart <= TimelineState.Instance.SelectionEnd ? TimelineState.Instance.SelectionEnd : TimelineState.Instance.SelectionStart;
                    if (TimelineState.Instance.AnchorPosition <= high && TimelineState.Instance.AnchorPosition >= low)
                    {
                        start = low;
                        end = high;
                    }
                }
                if (PlayMode.Record == m_Mode)
                {
                    start = TimelineState.Instance.Position;
                    end = TimelineState.Instance.Duration;
                }
                else if (PlayMode.RecordStart == m_Mode)
                {
                    start = TimeSpan.Zero;
                    end = TimelineState.Instance.Position;
                }

                long from = (long)(start.TotalSeconds * holder.BytesPerSecond);
                from -= from % 4;

                #region FileSize
                FileInfo info = new FileInfo(path);
                long size = info.Length;
                #endregion

                long to = size;
                // A zero-length range normally means to the end of the file. In RecordStart the
                // computed end is kept even when it equals start, so rewinding with the cursor at
                // 0 gives an empty range rather than the whole file.
                if (end != start || PlayMode.RecordStart == m_Mode)
                {
                    to = (long)(end.TotalSeconds * holder.BytesPerSecond);
                }
                to = Math.Min(to, size);
                to -= to % 4;
                switch (m_Mode)
                {
                    case PlayMode.Play:
                        m_Player.SetForwardMode();
                        break;

                    case PlayMode.Record:
                        m_Player.SetShuttleMode();
                        break;

                    case PlayMode.RecordStart:
                        m_Player.SetRewindMode();
                        break;
                }

                // Repeat is taken from ConfigSettings.RepeatToggleState at open time, not from the
                // Repeat property.
                bool opn = m_Player.Open(path, from, to, ConfigSettings.Instance.RepeatToggleState, holder.BitDepth, holder.Channels, holder.SampleRate, m_NDLocalCallback);

                // With the envelope off, an array is still pinned and held in m_EnvelopeHandle. A
                // later enable through the property then frees that handle as the previous one.
                if (EnvelopeEnable)
                {
                    if (m_EnvelopeHandle.IsAllocated)
                    {
                        m_EnvelopeHandle.Free();
                    }
                    float[] array = holder.TDEnvelope.ToArray();
                    m_EnvelopeHandle = GCHandle.Alloc(array, GCHandleType.Pinned);
                    m_Player.SetEnvelope(m_EnvelopeHandle.AddrOfPinnedObject(), holder.TDEnvelope.Count);
                }
                else
                {
                    m_Player.VV();
                    if (m_EnvelopeHandle.IsAllocated)
                    {
                        m_EnvelopeHandle.Free();
                    }
                    float[] array = holder.TDEnvelope.ToArray();
                    m_EnvelopeHandle = GCHandle.Alloc(array, GCHandleType.Pinned);
                }
                m_Player.YV();
            }
        }

        #region Members

        /// <summary>
        /// These modes select both the byte range in OpenPlayback and the player's forward, shuttle
        /// or rewind mode.
        /// </summary>
        private enum PlayMode
        {
            Play = 0,
            Record,
            RecordStart
        }

        private Form m_Form;
        private AudioPlayer m_Player;
        private AudioRecorder m_Recorder;
        private PcmFileWriter m_PcmFileWriter;
        private PlayMode m_Mode;
        private DateTime m_PlayStarted;

        private float m_MasterVolume;
        private bool m_IsRepeat;
        private float m_PlaybackNrVolume;
        private bool m_IsPlayStartingOrStopping;
        private bool m_IsRecording;
        private bool m_IsPlaySelection;
        private float m_MergeGain;
        private bool m_MergeMix;
        private TimeSpan m_Seek;
        /// <summary>
        /// This is the single pinned envelope array shared between OpenPlayback and EnvelopeEnable.
        /// Each path frees it before pinning a new one.
        /// </summary>
        private GCHandle m_EnvelopeHandle;

        private bool m_EnvelopeEnable;
        private static PlaybackEndedCallback m_NDLocalCallback;

        #endregion
    }
}
