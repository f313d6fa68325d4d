/*
 * Writes a playlist holder's temp PCM file through an AudioEncoder into an output file. Along the
 * way it applies time and pitch shift, an optional envelope, and mono/stereo conversion. The
 * caller sets shifts, envelope, ChannelMode and MergeFile, then calls Save. Save opens the encoder
 * with the format, output type and tags, then calls Render, which streams the file in blocks.
 * Progress is reported through FilenameChanged and the result through ProcessComplete. With
 * MergeFile set, the encoder stays open and RenderInitted stays true, so later Save calls only
 * render and their data goes into the same output; Release closes the encoder. Setting AbortThread
 * stops the block loop between blocks and turns the result into an error.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

using ZalriDor.TimeMorph;

namespace A
{
    public sealed class Renderer
    {

        public event FileProgressHandler FilenameChanged;
        public event ProcessCompleteHandler ProcessComplete;

        public Renderer()
        {
            m_Saver = new AudioEncoder();
            m_Holder = null;
            m_WaveName = string.Empty;
            m_TimeShift = 1;
            m_PitchShift = 1;
            m_FormantCorrection = false;
            m_EnvelopeEnable = false;
            m_SmartTimeStrength = 0.5f;
            AbortThread = false;
        }

        #region Public functions

        void OnFilenameChanged(int rate, string filename, string saveAs)
        {
            if (FilenameChanged != null)
            {
                FilenameChanged(rate, filename, saveAs);
            }
        }

        void OnProcessComplete(bool error, string message)
        {
            if (ProcessComplete != null)
            {
                ProcessComplete(error, message);
            }
        }

        /// <summary>
        /// This closes the encoder and clears RenderInitted, so the next Save opens a new output.
        /// It also frees any pinned envelope.
        /// </summary>
        public void Release()
        {
            if (m_Saver != null)
            {
                m_Saver.Close();
                RenderInitted = false;
            }
            if (m_EnvelopeHandle.IsAllocated)
            {
                m_EnvelopeHandle.Free();
            }
        }

        public void SetShifts(float timeShift, float pitchShift, bool formantCorrection)
        {
            m_TimeShift = timeShift;
            m_PitchShift = pitchShift;
            m_FormantCorrection = formantCorrection;
        }

        public void SetEnvelope(bool envelopeEnable, float smartTimeStrength)
        {
            m_EnvelopeEnable = envelopeEnable;
            m_SmartTimeStrength = smartTimeStrength;
        }

        /// <summary>
        /// The channel count comes from the holder unless ChannelMode forces 1 (VV) or 2 (YV).
        /// Render compares it with the holder's count to pick duplication, averaging or a plain
        /// copy.
        /// </summary>
        public void Save(ZalriDor.TimeMorph.PlaylistHolder holder, string saveAs, RenderFileType kind, string StartToLength)
        {
            m_Holder = holder;
            m_WaveName = saveAs;

            int channel = m_Holder.Channels;
            if (ChannelMode.VV == ChannelMode)
            {
                channel = 1;
            }
            else if (ChannelMode.YV == ChannelMode)
            {
                channel = 2;
            }

            try
            {
                #region If
                // Format, output type and tags are applied only on the first call of a merge.
                // Later calls reuse the open encoder with its first format.
                if (!RenderInitted)
                {
                    m_Saver.SetFormat(m_Holder.BitDepth, channel, m_Holder.SampleRate);
                    bool bOut = true;
                    // Each RenderFileType is passed to Open as its numeric code: YV as 3, ZV as 4,
                    // VV as 2. If Open fails, the encoder is closed and the error reported with
                    // the output path as the message.
                    switch (kind)
                    {
                        case RenderFileType.YV:
                            if (!m_Saver.Open(saveAs, string.Empty, 3, StartToLength))
                            {
                                m_Saver.Close();
                                bOut = false;
                            }
                            break;

                        case RenderFileType.ZV:
                            if (!m_Saver.Open(saveAs, string.Empty, 4, StartToLength))
                            {
                                m_Saver.Close();
                                bOut = false;
                            }
                            break;

                        case RenderFileType.VV:
                            if (!m_Saver.Open(saveAs, string.Empty, 2, StartToLength))
                            {
                                m_Saver.Close();
                                bOut = false;
                            }
                            break;
                    }

                    if (bOut)
                    {
                        m_Saver.SetTags(m_Holder.Name, m_Holder.Details, m_Holder.Writer, DateTime.Now, m_Holder.Notes, m_Holder.Copyright);
                        Render(channel);
                        if (MergeFile)
                        {
                            RenderInitted = true;
                        }
                        else
                        {
                            RenderInitted = false;
                        }
                    }
                    else
                    {
                        OnProcessComplete(true, saveAs);
                    }
                }
                else
                {
                    Render(channel);
                }
                #endregion
            }
            catch (Exception exc)
            {
                OnProcessComplete(true, exc.Message);
            }
            finally
            {
                // Without MergeFile, the encoder is closed after every Save, success or failure.
                // The pinned envelope is always released here.
                if (!MergeFile)
                {
                    if (null != m_Saver)
                    {
                        m_Saver.Close();
                    }
                }
                if (m_EnvelopeHandle.IsAllocated)
                {
                    m_EnvelopeHandle.Free();
                }
            }
        }
        #endregion
        private unsafe void Render(int audioChannels)
        {
            bool error = false;
            string errorMessage = string.Empty;

            m_Saver.SetSpeed(m_TimeShift);

            m_Saver.SetPitch(m_PitchShift, m_FormantCorrection);
            // BlockSize is 512 output frames in bytes. For 16-bit stereo output that is 512 * 2 *
            // 2 = 2048.
            int BlockSize = 512 * audioChannels * (m_Holder.BitDepth / 8);
            m_OutputAudioData = new byte[BlockSize];

            int sizex = 1;
            // For mono-to-stereo, half a block is read and each sample is duplicated: with 16-bit
            // stereo output, 1024 bytes are read to fill 2048. For stereo-to-mono, output 512 * 1
            // * 2 = 1024 bytes, and reading doubles to 2048.
            if (audioChannels == 2 && m_Holder.Channels == 1)
            {
                BlockSize /= 2;
                sizex = 2;
            }
            // When stereo source is saved as mono, twice the block is read and each 16-bit pair
            // is averaged into one sample.
            else if (audioChannels == 1 && m_Holder.Channels == 2)
            {
                BlockSize *= 2;
            }
            byte[] readData = new byte[BlockSize];

            // The output buffer stays pinned for the whole loop, because the encoder receives only
            // its address. A handle left from an earlier call is freed first.
            if (m_OutputAudioDataHandle.IsAllocated)
            {
                m_OutputAudioDataHandle.Free();
            }

            m_OutputAudioDataHandle = GCHandle.Alloc(m_OutputAudioData, GCHandleType.Pinned);
            if (m_EnvelopeHandle.IsAllocated)
            {
                m_EnvelopeHandle.Free();
            }
            // The envelope's strength is taken from the holder's SmartTimeStrength. When disabled,
            // VV is called on the encoder instead.
            if (m_EnvelopeEnable)
            {
                float[] array = m_Holder.TDEnvelope.ToArray();
                m_EnvelopeHandle = GCHandle.Alloc(array, GCHandleType.Pinned);
                m_Saver.SetEnvelope(m_EnvelopeHandle.AddrOfPinnedObject(), m_Holder.TDEnvelope.Count);
                m_Saver.SetSmartTimeStrength(m_Holder.SmartTimeStrength);
            }
            else
            {
                m_Saver.VV();
            }

            try
            {
                #region Try
                string path = Path.Combine(ConfigSettings.Instance.TempFolder, m_Holder.TempFile);

                using (FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read))
                {
                    long totalSize = fileStream.Length;
                    long readSize = 0;

                    int prevPct = 0;

                    int readDataLen = fileStream.Read(readData, 0, BlockSize);
                    while (readDataLen > 0 && !AbortThread)
                    {
                        readSize += readDataLen;
                        // Progress is an integer percent: 3 MB read of 12 MB gives 25. The event
                        // fires only when the percent changes. An empty file never enters the
                        // loop, so no division by zero occurs.
                        int newPct = (int)(readSize * 100 / totalSize);
                        if (prevPct != newPct)
                        {
                            OnFilenameChanged(newPct, m_Holder.Filepath, m_WaveName);
                            prevPct = newPct;
                        }

                        if (!m_Saver.Ready)
                        {
                            bool ready = m_Saver.VV();
                        }
                        // The duplication copies each sample's bytes, whatever the bit depth, to both
                        // channels; TotalBytes here counts samples.
                        if (2 == sizex)
                        {
                            int sampleBytes = m_Holder.BitDepth / 8;
                            int TotalBytes = readData.Length / sampleBytes;

                            for (int i = 0; i < TotalBytes; ++i)
                            {
                                for (int b = 0; b < sampleBytes; ++b)
                                {
                                    m_OutputAudioData[(i * 2) * sampleBytes + b] = readData[i * sampleBytes + b];
                                    m_OutputAudioData[(i * 2 + 1) * sampleBytes + b] = readData[i * sampleBytes + b];
                                }
                            }
                        }
                        else if (audioChannels < m_Holder.Channels)
                        {
                            // fixed pins both arrays for the short pointers. Each output sample is
                            // the truncated mean of a left/right pair: 1000 and -200 give 400, and
                            // 3 and 0 give 1.
                            fixed (byte* pRead = readData, pOut = m_OutputAudioData)
                            {
                                short* pReadShort = (short*)pRead;
                                short* pOutShort = (short*)pOut;

                                for (int i = 0; i < m_OutputAudioData.Length / 2; ++i)
                                {
                                    pOutShort[i] = (short)((pReadShort[i * 2] + pReadShort[i * 2 + 1]) / 2);
                                }
                            }
                        }
                        else
                        {
                            // Equal channel counts copy the block unchanged.
                            Array.Copy(readData, m_OutputAudioData, m_OutputAudioData.Length);
                        }
                        // Only the bytes actually read, doubled for mono to stereo and halved for
                        // stereo to mono, are passed on, so a short last block writes no stale data.
                        m_Saver.Write(m_OutputAudioDataHandle.AddrOfPinnedObject(), readDataLen * audioChannels / m_Holder.Channels);
                        readDataLen = fileStream.Read(readData, 0, BlockSize);
                    }
                    fileStream.Close();
                    // After the data, one zeroed block of the full output size is written, even
                    // when the loop ended through AbortThread.
                    Array.Clear(m_OutputAudioData, 0, m_OutputAudioData.Length);
                    m_Saver.Write(m_OutputAudioDataHandle.AddrOfPinnedObject(), m_OutputAudioData.Length);
                }
                #endregion
            }
            catch (Exception exc)
            {
                error = true;
                errorMessage += exc.Message;
            }
            finally
            {
                #region Finally
                if (m_OutputAudioDataHandle.IsAllocated)
                {
                    m_OutputAudioDataHandle.Free();
                }
                // An abort with no other error is still reported as an error, using a TH.NV text
                // as the message.
                if (!error && AbortThread)
                {
                    error = true;
                    errorMessage = TH.NV(10103);
                }

                // ProcessComplete is raised once per Render, on the thread that called Save.
                OnProcessComplete(error, errorMessage);
                #endregion
            }
        }

        #region Properties

        /// <summary>
        /// AbortThread is checked only between blocks; the constructor sets it false.
        /// </summary>
        public bool AbortThread { get; set; }
        /// <summary>
        /// With MergeFile set, Save leaves the encoder open and sets RenderInitted so the next
        /// holder is written into the same output.
        /// </summary>
        public bool MergeFile { get; set; }
        public ChannelMode ChannelMode { get; set; }
        /// <summary>
        /// RenderInitted being true makes Save skip opening and go straight to Render.
        /// </summary>
        public bool RenderInitted { get; set; }

        #endregion

        #region Members

        private AudioEncoder m_Saver;
        private ZalriDor.TimeMorph.PlaylistHolder m_Holder;
        private string m_WaveName;
        private float m_TimeShift;
        private float m_PitchShift;
        private bool m_FormantCorrection;
        private bool m_EnvelopeEnable;
        private float m_SmartTimeStrength;
        private byte[] m_OutputAudioData;
        private GCHandle m_OutputAudioDataHandle;
        private GCHandle m_EnvelopeHandle;

        #endregion
    }
}
