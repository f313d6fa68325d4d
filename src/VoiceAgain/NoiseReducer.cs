/*
 * Removes quieter spectral content from 16-bit PCM audio, held either in the playlist's working
 * file or in a byte array, using statistics taken from that same audio. Analyse reads the file in
 * chunks of WINDOW_LENGTH frames and builds three per-chunk envelopes: RMS level, a log-scaled
 * level, and a flag that marks the quieter chunks. CopyMean then takes a spectrum over four chunks
 * around each chunk whose log value is positive, and stores a per-bin mean and standard deviation
 * on the playlist. Process transforms each chunk per channel, shrinks the bins that fall below
 * mean plus deviation, transforms back, and writes the result out. Copy applies a plain gain along
 * the same chunk path. All passes share the playlist, the per-channel history buffers and the
 * cancel flag.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using A;

namespace VoiceAgain
{
    /// <summary>
    /// Process(int) runs Analyse and CopyMean itself. Process(int, byte[]) reads Mean,
    /// StandardDeviation and TDEnvelope from the playlist as they stand, so an earlier pass must
    /// have filled them.
    /// </summary>
    public sealed class NoiseReducer
    {
        /// <summary>
        /// Supplies the audio format, the working file name and the envelope and spectrum arrays
        /// that the passes read and write.
        /// </summary>
        private ZalriDor.TimeMorph.PlaylistHolder MyPlaylist = null;
        /// <summary>
        /// One history buffer per channel, holding the last four windows (4 × 512 = 2048 doubles)
        /// with the newest window at the end. It is the input handed to the forward transform.
        /// </summary>
        private double[][] samples = new double[2][];
        /// <summary>
        /// One transform per channel. Channel 0's transform is also used on its own to take the
        /// spectra in CopyMean.
        /// </summary>
        private ShortTimeFourierTransform[] MyDecomps = new ShortTimeFourierTransform[2];
        /// <summary>
        /// Sets every chunk size and the history length. The constructor sizes samples from the
        /// value in effect at that moment. Several loops use fixed sizes of 1024 and 2048, which
        /// match four windows of 512.
        /// </summary>
        public static int WINDOW_LENGTH = 512;
        /// <summary>
        /// Polled at the top of every processing loop. Only the constructor sets it back to false,
        /// so once set, every later pass on this instance stops at once.
        /// </summary>
        private bool _Cancel = false;
        /// <summary>
        /// Set by Analyse to true only when its pass ran to the end without a cancel.
        /// </summary>
        private bool _Analyzed = false;

        #region Construction

        /// <summary>
        /// The transforms are created here but only set up when Init is called at the start of each
        /// pass.
        /// </summary>
        public NoiseReducer(ZalriDor.TimeMorph.PlaylistHolder Playlist)
        {
            this.MyPlaylist = Playlist;
            samples[0] = new double[WINDOW_LENGTH * 4];
            samples[1] = new double[WINDOW_LENGTH * 4];
            Array.Clear(samples[0], 0, samples[0].Length);
            Array.Clear(samples[1], 0, samples[1].Length);
            MyDecomps[0] = new ShortTimeFourierTransform();
            MyDecomps[1] = new ShortTimeFourierTransform();
            this._Cancel = false;
        }

        #endregion

        #region Public Properties

        public bool Analyzed
        {
            get { return this._Analyzed; }
            set { this._Analyzed = value; }
        }

        /// <summary>
        /// Write-only. A running pass notices the change at its next loop check and leaves its
        /// outputs partly filled.
        /// </summary>
        public bool Cancel
        {
            set { this._Cancel = value; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Rebuilds the playlist's envelopes from the working file, one entry per chunk. TimeLimit
        /// caps how much of the file is read. A value of zero or less leaves the large default cap,
        /// so in practice the whole file is read.
        /// </summary>
        public void Analyse(bool ZeroCross, float TimeLimit)
        {
            long TimeLimitMs = 10000000000;
            if (TimeLimit > 0)
            {
                // The cap is a byte count, compared against the running total of bytes read. For
                // example, BytesPerSecond 1000 and TimeLimit 2.5 give 2500. Because soFar grows by
                // whole chunks, the last chunk read can pass the cap.
                TimeLimitMs = (long)(MyPlaylist.BytesPerSecond * TimeLimit);
            }
            long soFar = 0;

            string chunkfilename = Path.Combine(ConfigSettings.Instance.TempFolder, MyPlaylist.TempFile);

            using (FileStream FS = new FileStream(chunkfilename, FileMode.Open, FileAccess.Read))
            {
                //Analyse the sample
                int Channels = MyPlaylist.Channels;
                int BitDepth = MyPlaylist.BitDepth;
                // One chunk is 512 frames. For stereo 16-bit that is 512 × 2 × 2 = 2048 bytes; for
                // mono it is 1024 bytes.
                int DataLength = WINDOW_LENGTH * Channels * (BitDepth / 8);
                byte[] sampleData = new byte[DataLength];
                Array.Clear(sampleData, 0, DataLength);

                // Clearing first means that running Analyse again replaces the envelopes instead
                // of appending to them.
                MyPlaylist.RMSEnvelope.Clear();
                MyPlaylist.DBEnvelope.Clear();
                MyPlaylist.TDEnvelope.Clear();
                MyPlaylist.AveRMS = 0;

                int BytesRead = FS.Read(sampleData, 0, DataLength);
                while (BytesRead > 0 && soFar < TimeLimitMs)
                {
                    if (this._Cancel) break;

                    soFar += BytesRead;

                    // Both layouts give 512 doubles, because stereo frames are averaged into one
                    // value.
                    double[] C2 = GetToBufferC(sampleData, Channels);
                    double rms = GetBufferRMS(C2);
                    MyPlaylist.RMSEnvelope.Add(rms);
                    MyPlaylist.AveRMS += rms;

                    // Slides the history left by one window, so the newest chunk can go into the
                    // last quarter.
                    for (int n = 0; n < WINDOW_LENGTH * 3; n++)
                    {
                        samples[0][n] = samples[0][n + WINDOW_LENGTH];
                    }

                    for (int n = 0; n < WINDOW_LENGTH; n++)
                    {
                        samples[0][n + WINDOW_LENGTH * 3] = C2[n];
                    }

                    // Zeroing before the next read means a short final read is padded with
                    // silence, not with bytes left from the previous chunk.
                    Array.Clear(sampleData, 0, DataLength);
                    BytesRead = FS.Read(sampleData, 0, DataLength);
                }

                // This is the mean RMS over all chunks read.
                MyPlaylist.AveRMS /= MyPlaylist.RMSEnvelope.Count;

                // min starts above any RMS a full-scale 16-bit signal can reach. Zero RMS is left
                // out, so silent chunks do not set the floor.
                double min = 1000000;
                double max = 0;
                MyPlaylist.AveDB = 0;

                if (!this._Cancel)
                {
                    foreach (double rms in MyPlaylist.RMSEnvelope)
                    {
                        if (this._Cancel) break;
                        if (rms != 0 && rms < min)
                        {
                            min = rms;
                        }

                        if (rms > max)
                        {
                            max = rms;
                        }
                    }

                    foreach (double rms in MyPlaylist.RMSEnvelope)
                    {
                        if (this._Cancel) break;
                        // Silent chunks, the quietest chunk itself, and a flat envelope (where max
                        // equals min would divide by zero) all get 0.
                        if ((rms == 0) || (rms - min == 0) || (max - min == 0))
                        {
                            MyPlaylist.DBEnvelope.Add(0);
                        }
                        else
                        {
                            // RMS is scaled to 0..1 between min and max, then times 10000 and
                            // log10, so the loudest chunk gives 4. For example, a chunk halfway
                            // between min and max gives log10(5000) ≈ 3.7. Chunks within 1/10000
                            // of min give negative values.
                            double normalised = (rms - min) / (max - min);
                            double db = Math.Log10(normalised * 10000.0);
                            MyPlaylist.DBEnvelope.Add(db);
                            MyPlaylist.AveDB += db;
                        }
                    }

                    if (!this._Cancel)
                    {
                        // The average counts the 0 entries too. A floor of 3 keeps the threshold
                        // from dropping too low when many chunks are near the minimum.
                        MyPlaylist.AveDB /= MyPlaylist.DBEnvelope.Count;
                        if (MyPlaylist.AveDB < 3)
                            MyPlaylist.AveDB = 3;

                        double db_min = MyPlaylist.AveDB;
                        double db_max = MyPlaylist.AveDB;

                        float val_col_2_0 = 0.2F;
                        foreach (double db in MyPlaylist.DBEnvelope)
                        {
                            if (this._Cancel) break;
                            // Chunks at or above the average get 0.2; quieter chunks get 1.
                            // ProcessChannel later tests for exactly 1.0 to pick the stronger
                            // reduction.
                            if (db >= MyPlaylist.AveDB)
                            {
                                MyPlaylist.TDEnvelope.Add(val_col_2_0);
                            }
                            else
                            {
                                float val_col_2_1 = 1F;
                                MyPlaylist.TDEnvelope.Add(val_col_2_1);

                            }
                        }
                    }
                }

                FS.Close();
            }

            this._Analyzed = !this._Cancel;

        }

        /// <summary>
        /// In-memory form of the reduction. It uses the statistics already on the playlist and
        /// returns a buffer of the same length as data. After a cancel, the rest of the returned
        /// buffer stays zero.
        /// </summary>
        public byte[] Process(int iThePitch, byte[] data)
        {
            float fThePitch = TranslatePitch(iThePitch);

            byte[] retVal = new byte[data.Length];

            // Init is called on each pass with the playlist's format. The Release calls at the end
            // pair with these.
            bool init1 = MyDecomps[0].Init(2048, 4, MyPlaylist.BitDepth, MyPlaylist.Channels, MyPlaylist.SampleRate);
            bool init2 = MyDecomps[1].Init(2048, 4, MyPlaylist.BitDepth, MyPlaylist.Channels, MyPlaylist.SampleRate);

            int channels = MyPlaylist.Channels;
            int bitDepth = MyPlaylist.BitDepth;
            int chunkSize = WINDOW_LENGTH * channels * (bitDepth / 8);

            Array.Clear(samples[0], 0, samples[0].Length);
            Array.Clear(samples[1], 0, samples[1].Length);

            int progress = 0;

            byte[] inData = new byte[chunkSize];
            // For stereo, 2048 bytes give arrays of 1024 doubles, but Convert fills only the first
            // 512. The join later reads C1.Length / 2 pairs, so sizes stay matched. For mono, 1024
            // bytes give 512 doubles.
            double[] dbData1 = new double[inData.Length / 2];
            double[] dbData2 = new double[inData.Length / 2];
            byte[] outData = new byte[chunkSize];

            int BytesRead = data.Length;

            int pos = 0;
            while (BytesRead > 0 && !this._Cancel)
            {
                // The last chunk may be short. Only bytesThisTime bytes are copied in and out,
                // while the rest of inData keeps the previous chunk's bytes.
                int bytesThisTime = Math.Min(chunkSize, BytesRead);
                Array.Copy(data, pos, inData, 0, bytesThisTime);

                this.Convert(inData, MyPlaylist.Channels, ref dbData1, ref dbData2);

                // progress is the chunk number, which ProcessChannel uses to index TDEnvelope. The
                // chunking must therefore match the chunking used by Analyse.
                double[] processedC1 = this.ProcessChannel(dbData1, 0, fThePitch, progress);
                double[] processedC2 = this.ProcessChannel(dbData2, 1, fThePitch, progress);

                Convert(ref processedC1, ref processedC2, MyPlaylist.Channels, ref outData);

                Array.Copy(outData, 0, retVal, pos, bytesThisTime);

                BytesRead -= bytesThisTime;
                pos += bytesThisTime;
                progress++;
            }

            MyDecomps[1].Release();
            MyDecomps[0].Release();

            return retVal;
        }

        /// <summary>
        /// File form of the reduction. It analyses the whole working file, gathers the spectral
        /// statistics, then rewrites the file chunk by chunk through a temporary file.
        /// </summary>
        public void Process(int iThePitch)
        {
            float fThePitch = TranslatePitch(iThePitch);
            // A time limit of -1 means no cap, so the envelopes cover every chunk that the loop
            // below will process.
            Analyse(false, -1);

            // Must run after Analyse, because it reads DBEnvelope and the frame count from
            // TDEnvelope.
            CopyMean();

            bool init1 = MyDecomps[0].Init(2048, 4, MyPlaylist.BitDepth, MyPlaylist.Channels, MyPlaylist.SampleRate);
            bool init2 = MyDecomps[1].Init(2048, 4, MyPlaylist.BitDepth, MyPlaylist.Channels, MyPlaylist.SampleRate);

            int channels = MyPlaylist.Channels;
            int bitDepth = MyPlaylist.BitDepth;
            int chunkSize = WINDOW_LENGTH * channels * (bitDepth / 8);

            Array.Clear(samples[0], 0, samples[0].Length);
            Array.Clear(samples[1], 0, samples[1].Length);

            int progress = 0;

            string chunkfilename = Path.Combine(ConfigSettings.Instance.TempFolder, MyPlaylist.TempFile);

            using (FileStream FSin = new FileStream(chunkfilename, FileMode.Open, FileAccess.Read))
            {
                long length = FSin.Length;
                long soFar = 0;

                string TempFile = Path.GetTempFileName();

                using (FileStream FSout = new FileStream(TempFile, FileMode.Create,
                      FileAccess.Write))
                {
                    byte[] inData = new byte[chunkSize];
                    double[] dbData1 = new double[inData.Length / 2];
                    double[] dbData2 = new double[inData.Length / 2];
                    byte[] outData = new byte[chunkSize];
                    int n = FSin.Read(inData, 0, chunkSize);

                    while (n > 0)
                    {
                        if (this._Cancel) break;
                        soFar += n;

                        // 30% to 90% of this part
                        int val = (int)((soFar * 60) / length) + 30;
                        UpdateDispatcher.Instance.RaiseNoiseReductionProgressChanged(val, TH.NV(2050));

                        this.Convert(inData, MyPlaylist.Channels, ref dbData1, ref dbData2);

                        double[] processedC1 = this.ProcessChannel(dbData1, 0, fThePitch, progress);
                        double[] processedC2 = this.ProcessChannel(dbData2, 1, fThePitch, progress);

                        Convert(ref processedC1, ref processedC2, MyPlaylist.Channels, ref outData);

                        // Writing n bytes, not chunkSize, keeps the output exactly as long as the
                        // input.
                        FSout.Write(outData, 0, n);

                        progress++;
                        n = FSin.Read(inData, 0, chunkSize);
                    }

                    FSout.Flush();
                    FSout.Close();
                }

                FSin.Close();
                // A cancelled pass leaves the working file as it was; a failed copy back is
                // passed on to the caller. The temp file is removed either way.
                try
                {
                    if (!this._Cancel) File.Copy(TempFile, chunkfilename, true);
                }
                finally
                {
                    File.Delete(TempFile);
                }
            }

            MyDecomps[1].Release();
            MyDecomps[0].Release();
        }

        /// <summary>
        /// Runs one chunk of one channel through the transform, shrinking bins whose amplitude
        /// falls below the learned mean plus deviation. It returns null for a null input. On an
        /// exception it returns processedC1 as it stands at that point.
        /// </summary>
        private double[] ProcessChannel(double[] C1, int chan, float fThePitch, int frameNum)
        {
            double[] processedC1 = null;
            try
            {
                if (C1 != null)
                {
                    // Twice the history length (4096), for the interleaved real and imaginary
                    // pairs that Forward writes.
                    double[] complext = new double[samples[chan].Length * 2];
                    processedC1 = new double[C1.Length];

                    /* Start  Processing */
                    for (int ii = 0; ii < WINDOW_LENGTH * 3; ii++)
                    {
                        // Same history slide as in Analyse, but kept per channel.
                        samples[chan][ii] = samples[chan][ii + WINDOW_LENGTH];
                    }

                    for (int ii = 0; ii < WINDOW_LENGTH; ii++)
                    {
                        // Input samples are soft-limited before they enter the history.
                        samples[chan][ii + WINDOW_LENGTH * 3] = Warp(C1[ii]);
                    }

                    MyDecomps[chan].Forward(samples[chan], complext);

                    // Only the first 1024 bins, read as interleaved pairs: the real part at 2·ii
                    // and the imaginary part at 2·ii+1.
                    for (int ii = 0; ii < 1024; ii++)
                    {
                        double x = complext[2 * ii];
                        double y = complext[2 * ii + 1];
                        double chromaAmplitude = 2.0 * Math.Sqrt(x * x + y * y);
                        if (chromaAmplitude > 0)
                        {
                            double factor;
                            float newFactor = fThePitch * 0.5F;
                            // Chunks that Analyse flagged as quiet subtract four times as much of
                            // the mean as loud chunks do (2× the strength instead of 0.5×).
                            if (MyPlaylist.TDEnvelope[frameNum] == 1.0)
                            {
                                newFactor = fThePitch * 2.0F;
                            }

                            // Spectral subtraction. For example, with amplitude 1.0, mean 0.4 and
                            // strength 0.5 in a quiet chunk, the multiplier is 1.0 and the
                            // remainder is 0.6, so factor is 0.6. In a loud chunk the multiplier
                            // is 0.25, the remainder is 0.9 and factor is 0.9.
                            double f9stuff = chromaAmplitude - (MyPlaylist.Mean[ii] * newFactor);
                            if (f9stuff < 0.0) f9stuff = 0.0;
                            factor = f9stuff / chromaAmplitude;

                            // Only bins below mean plus one deviation are scaled, so bins well
                            // above the learned level pass through unchanged.
                            if (chromaAmplitude < (MyPlaylist.Mean[ii] + MyPlaylist.StandardDeviation[ii]))
                            {
                                complext[ii * 2] = (complext[ii * 2] * factor);
                                complext[ii * 2 + 1] = (complext[ii * 2 + 1] * factor);
                            }
                        }
                    }
                    // Transforms the edited spectrum back into time-domain samples for this chunk.
                    MyDecomps[chan].Inverse(complext, processedC1);
                }
            }
            catch (Exception e)
            {
                string mess = e.Message;
            }
            return processedC1;
        }

        /// <summary>
        /// Soft limiter. Magnitudes below 0.7 pass through; between 0.7 and 1 they are bent toward
        /// 0.85; above 1 they are held at 0.85. The sign is restored at the end.
        /// </summary>
        public double Warp(double value)
        {
            double MOVETO = 0.7;
            double retVal = value;
            bool bNeg = false;
            if (value < 0)
            {
                value = -value;
                bNeg = true;
            }
            if (value < MOVETO)
            {
                retVal = value;
            }
            if (value > MOVETO)
            {
                // With x = (v − 0.7) / 0.3, the result is 0.7 + (v − 0.7) / (1 + x²). At v = 1, x
                // = 1 and the result is 0.7 + 0.3 / 2 = 0.85. This matches the value used above 1,
                // so the curve has no jump there.
                retVal = MOVETO + ((value - MOVETO) / (1 + ((value - MOVETO) / (1 - MOVETO)) * ((value - MOVETO) / (1 - MOVETO))));
            }
            if (value > 1)
            {
                retVal = (MOVETO + 1) / 2;
            }
            if (bNeg)
            {
                retVal = -retVal;
            }
            return retVal;
        }

        /// <summary>
        /// Collects the chunks whose log level is positive, keyed by that level, then fills the
        /// playlist's per-bin mean and deviation from them. Reports progress 0–10 while collecting.
        /// </summary>
        public void CopyMean()
        {
            bool init1 = MyDecomps[0].Init(2048, 4, MyPlaylist.BitDepth, MyPlaylist.Channels, MyPlaylist.SampleRate);
            UpdateDispatcher.Instance.RaiseNoiseReductionProgressChanged(0, TH.NV(2099));

            SortedDictionary<double, int> sorted = new SortedDictionary<double, int>();
            int progress = 0;

            for (int n = 0; n < this.MyPlaylist.DBEnvelope.Count; n++)
            {
                if (this._Cancel) break;
                double key = this.MyPlaylist.DBEnvelope[n];
                // Equal levels would clash as dictionary keys. For example, a second 3.5 is stored
                // as 3.500001, so every chunk keeps its own entry.
                while (sorted.ContainsKey(key))
                {
                    key += 0.000001;
                }
                // Zero and negative levels (silent chunks, the quietest chunk and near-minimum
                // chunks) are left out of the statistics.
                if (key > 0)
                {
                    sorted.Add(key, n);
                }

                progress = (n * 10) / this.MyPlaylist.DBEnvelope.Count;
                UpdateDispatcher.Instance.RaiseNoiseReductionProgressChanged(progress, TH.NV(2099));
            }

            // The mean must come first, because MyLSD measures deviation from it.
            this.MyLME(ref sorted);
            this.MyLSD(ref sorted);

            MyDecomps[0].Release();
        }

        /// <summary>
        /// In-memory gain pass with no spectral processing. For example, 150 gives a gain of 1.5,
        /// and results past full scale are clamped when converted back to bytes. After a cancel,
        /// the rest of the returned buffer stays zero.
        /// </summary>
        public byte[] Copy(int iThePitch, byte[] data)
        {
            float fThePitch = iThePitch / 100.0f;

            byte[] retVal = new byte[data.Length];

            int channels = MyPlaylist.Channels;
            int bitDepth = MyPlaylist.BitDepth;
            int chunkSize = WINDOW_LENGTH * channels * (bitDepth / 8);

            byte[] inData = new byte[chunkSize];
            double[] dbData1 = new double[inData.Length / 2];
            double[] dbData2 = new double[inData.Length / 2];
            byte[] outData = new byte[chunkSize];

            int BytesRead = data.Length;

            int pos = 0;
            while (BytesRead > 0 && !this._Cancel)
            {
                int bytesThisTime = Math.Min(chunkSize, BytesRead);
                Array.Copy(data, pos, inData, 0, bytesThisTime);

                this.Convert(inData, MyPlaylist.Channels, ref dbData1, ref dbData2);

                double[] processedC1 = this.CopyChannel(dbData1, fThePitch);
                double[] processedC2 = this.CopyChannel(dbData2, fThePitch);

                Convert(ref processedC1, ref processedC2, MyPlaylist.Channels, ref outData);

                Array.Copy(outData, 0, retVal, pos, bytesThisTime);

                BytesRead -= bytesThisTime;
                pos += bytesThisTime;
            }

            return retVal;
        }

        /// <summary>
        /// File form of the gain pass. It reports progress 90–100 and replaces the working file
        /// through a temporary file, unless the pass was cancelled.
        /// </summary>
        public void Copy(int iThePitch)
        {
            float fThePitch = iThePitch / 100.0f;
            int channels = MyPlaylist.Channels;
            int bitDepth = MyPlaylist.BitDepth;
            int chunkSize = WINDOW_LENGTH * channels * (bitDepth / 8);

            string chunkfilename = Path.Combine(ConfigSettings.Instance.TempFolder, MyPlaylist.TempFile);
            int progress = 90;
            UpdateDispatcher.Instance.RaiseNoiseReductionProgressChanged(progress, TH.NV(2156));

            using (FileStream FSin = new FileStream(chunkfilename, FileMode.Open, FileAccess.Read))
            {
                long length = FSin.Length;
                long soFar = 0;

                string TempFile = Path.GetTempFileName();

                using (FileStream FSout = new FileStream(TempFile, FileMode.Create,
                      FileAccess.Write))
                {
                    byte[] inData = new byte[chunkSize];
                    byte[] outData = new byte[chunkSize];
                    double[] dbData1 = new double[inData.Length / 2];
                    double[] dbData2 = new double[inData.Length / 2];
                    int n = FSin.Read(inData, 0, chunkSize);

                    while (n > 0)
                    {
                        if (this._Cancel)
                        {
                            break;
                        }

                        soFar += n;

                        // For example, a quarter of the way through gives 90 + 2 = 92 with integer
                        // division.
                        progress = (int)((soFar * 10) / length) + 90;
                        UpdateDispatcher.Instance.RaiseNoiseReductionProgressChanged(progress, TH.NV(2156));

                        this.Convert(inData, MyPlaylist.Channels, ref dbData1, ref dbData2);

                        double[] processedC1 = this.CopyChannel(dbData1, fThePitch);
                        double[] processedC2 = this.CopyChannel(dbData2, fThePitch);

                        Convert(ref processedC1, ref processedC2, MyPlaylist.Channels, ref outData);

                        FSout.Write(outData, 0, n);

                        n = FSin.Read(inData, 0, chunkSize);
                    }

                    progress = 100;
                    UpdateDispatcher.Instance.RaiseNoiseReductionProgressChanged(progress, TH.NV(2156));

                    FSout.Flush();
                    FSout.Close();
                }

                FSin.Close();
                try
                {
                    if (!this._Cancel) File.Copy(TempFile, chunkfilename, true);
                }
                finally
                {
                    File.Delete(TempFile);
                }
            }
        }

        private double[] CopyChannel(double[] inC, float fThePitch)
        {
            double[] outC = new double[inC.Length];
            for (int n = 0; n < inC.Length; n++)
            {
                outC[n] = inC[n] * fThePitch;
            }
            return outC;
        }

        /// <summary>
        /// Averages, per index, the spectrum of a four-chunk window around each collected chunk. It
        /// reads the chunks straight from the working file and reports progress 10–20.
        /// </summary>
        private void MyLME(ref SortedDictionary<double, int> Sorted)
        {
            int channels = MyPlaylist.Channels;
            int bitDepth = MyPlaylist.BitDepth;
            int chunkSize = WINDOW_LENGTH * channels * (bitDepth / 8);

            string chunkfilename = Path.Combine(ConfigSettings.Instance.TempFolder, MyPlaylist.TempFile);

            using (FileStream FS = new FileStream(chunkfilename, FileMode.Open, FileAccess.Read))
            {
                int progress = 0;
                int extprog = 0;
                int max = Sorted.Count;
                // Mean must hold at least 2048 entries, since every index of the 2048-value
                // spectrum is added into it.
                Array.Clear(MyPlaylist.Mean, 0, MyPlaylist.Mean.Length);

                foreach (KeyValuePair<double, int> kvp in Sorted)
                {
                    if (this._Cancel) break;
                    double val = kvp.Key;
                    // This looks up the same frame index that kvp.Value already holds.
                    int index = Sorted[val];

                    // The window spans the chunk before through two chunks after, so four chunks
                    // fill 4 × 512 = 2048 doubles.
                    int from = index - 1;
                    int to = index + 2;

                    double[] fset = new double[WINDOW_LENGTH * 4];
                    byte[] bset = new byte[chunkSize];

                    int set = 0;
                    for (int n = from; n <= to; n++)
                    {
                        int ix = n;
                        if (ix < 0)
                        {
                            // Indexes wrap around the chunk count taken from TDEnvelope. For
                            // example, with 100 chunks, index 0 gives chunks 99, 0, 1 and 2.
                            ix = MyPlaylist.TDEnvelope.Count + ix;
                        }
                        if (ix >= MyPlaylist.TDEnvelope.Count)
                        {
                            ix = ix - MyPlaylist.TDEnvelope.Count;
                        }

                        // The byte offset of a chunk is its index times the chunk size, matching
                        // how Analyse walked the file.
                        int pos = ix * chunkSize;

                        long x = FS.Seek(pos, SeekOrigin.Begin);
                        int read = FS.Read(bset, 0, chunkSize);

                        double[] C1 = GetToBufferC(bset, channels);

                        for (int i = 0; i < C1.Length; i++)
                        {
                            fset[i + WINDOW_LENGTH * set] = C1[i];
                        }
                        set += 1;
                    }
                    double[] complex = new double[2048];
                    double[] floats9 = new double[2048];
                    MyDecomps[0].Spectrum(fset, complex, floats9);

                    for (int ii = 0; ii < complex.Length; ii++)
                    {
                        MyPlaylist.Mean[ii] += complex[ii];
                    }
                    extprog += 1;
                    progress = (extprog * 10) / max + 10;
                    UpdateDispatcher.Instance.RaiseNoiseReductionProgressChanged(progress, TH.NV(2213));
                }

                for (int ii = 0; ii < MyPlaylist.Mean.Length; ii++)
                {
                    // The sums become per-index averages over the collected chunks.
                    MyPlaylist.Mean[ii] /= Sorted.Count;
                }

                FS.Close();
            }
        }

        /// <summary>
        /// Second pass over the same windows as MyLME. It accumulates the squared distance from
        /// Mean and stores the per-index standard deviation, reporting progress 20–30.
        /// </summary>
        private void MyLSD(ref SortedDictionary<double, int> Sorted)
        {
            int channels = MyPlaylist.Channels;
            int bitDepth = MyPlaylist.BitDepth;
            int chunkSize = WINDOW_LENGTH * channels * (bitDepth / 8);

            string chunkfilename = Path.Combine(ConfigSettings.Instance.TempFolder, MyPlaylist.TempFile);
            using (FileStream FS = new FileStream(chunkfilename, FileMode.Open, FileAccess.Read))
            {
                double[] standardDeviation = new double[2048];

                int progress = 0;
                int extprog = 0;

                foreach (KeyValuePair<double, int> kvp in Sorted)
                {
                    if (this._Cancel) break;
                    double val = kvp.Key;
                    int index = Sorted[val];

                    int from = index - 1;
                    int to = index + 2;

                    double[] fset = new double[WINDOW_LENGTH * 4];
                    byte[] bset = new byte[chunkSize];

                    int set = 0;
                    for (int n = from; n <= to; n++)
                    {
                        int ix = n;
                        if (ix < 0)
                        {
                            ix = MyPlaylist.TDEnvelope.Count + ix;
                        }
                        if (ix >= MyPlaylist.TDEnvelope.Count)
                        {
                            ix = ix - MyPlaylist.TDEnvelope.Count;
                        }

                        int pos = ix * chunkSize;

                        FS.Seek(pos, SeekOrigin.Begin);
                        FS.Read(bset, 0, chunkSize);

                        double[] C1 = GetToBufferC(bset, channels);
                        for (int i = 0; i < C1.Length; i++)
                        {
                            fset[i + WINDOW_LENGTH * set] = C1[i];
                        }
                        set += 1;
                    }

                    double[] complex = new double[2048];
                    double[] floats9 = new double[2048];
                    MyDecomps[0].Spectrum(fset, complex, floats9);

                    for (int ii = 0; ii < complex.Length; ii++)
                    {
                        double value = complex[ii] - MyPlaylist.Mean[ii];
                        standardDeviation[ii] += value * value;
                    }

                    // Progress is computed before extprog is incremented, so the first report is
                    // 20.
                    progress = ((extprog * 10) / Sorted.Count) + 20;
                    UpdateDispatcher.Instance.RaiseNoiseReductionProgressChanged(progress, TH.NV(2268));

                    extprog += 1;
                }

                for (int ii = 0; ii < standardDeviation.Length; ii++)
                {
                    // Divides by the number of chunks, not that number minus one, then takes the
                    // square root.
                    MyPlaylist.StandardDeviation[ii] = Math.Sqrt(standardDeviation[ii] / Sorted.Count);
                }

                FS.Close();
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Any channel count other than 1 is read as interleaved stereo pairs.
        /// </summary>
        private double[] GetToBufferC(byte[] buffer, int channels)
        {
            double[] retVal = null;
            if (1 == channels)
            {
                retVal = this.GetToBufferC1(buffer);
            }
            else
            {
                retVal = this.GetToBufferC2(buffer);
            }
            return retVal;
        }

        /// <summary>
        /// Reads native-order 16-bit samples and scales them by 1/32767. A raw −32768 maps just
        /// below −1.0.
        /// </summary>
        private double[] GetToBufferC1(byte[] ChunkArray)
        {
            double[] Array1 = null;
            int BufferLength = ChunkArray.Length / 2;
            Array1 = new double[BufferLength];
            unsafe
            {
                fixed (byte* pC1 = ChunkArray)
                {
                    short* pw = (short*)pC1;
                    for (int i = 0; i < BufferLength; ++i)
                    {
                        Array1[i] = (double)(*pw) / 32767.0;
                        pw += 1;
                    }
                }
            }
            return Array1;
        }

        /// <summary>
        /// Averages each left/right pair into one value. For example, a 2048-byte stereo chunk
        /// becomes 512 doubles.
        /// </summary>
        private double[] GetToBufferC2(byte[] ChunkArray)
        {
            double[] Array1 = null;
            int BufferLength = ChunkArray.Length  / 4;

            Array1 = new double[BufferLength];

            unsafe // keyword enables unsafe code - use of pointer
            {
                fixed (byte* pC1 = ChunkArray)
                {
                    short* pC1tmp = (short*)pC1;

                    for (int i = 0; i < BufferLength; ++i)
                    {
                        double doubval1, doubval2;
                        doubval1 = (double)(*pC1tmp);
                        pC1tmp += 1;
                        doubval2 = (double)(*pC1tmp);
                        pC1tmp += 1;
                        Array1[i] = (doubval1 + doubval2) / 2.0 / 32767.0;
                    }
                }
            }
            return Array1;
        }

        /// <summary>
        /// Splits interleaved 16-bit samples into per-channel doubles scaled by 1/32767. For mono,
        /// c2 is left untouched, and the mono join later ignores it.
        /// </summary>
        private void Convert(byte[] input, int channels, ref double[] c1, ref double[] c2)
        {
            int bufferlength = input.Length / 2 / channels;

            unsafe
            {
                fixed (byte* buffer = input)
                {
                    short* ptr = (short*)buffer;

                    for (int n = 0; n < bufferlength; n++)
                    {
                        double valueo = (double)*ptr;
                        ptr += 1;

                        c1[n] = valueo / 32767.0;

                        if (channels == 2)
                        {
                            double value = (double)*ptr;
                            ptr += 1;

                            c2[n] = value / 32767.0;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Inverse of the split. For stereo, C1 holds half the chunk's samples, so C1.Length / 2
        /// gives one pair per frame. For example, 512 pairs make 2048 bytes. Values beyond ±1
        /// are clamped to the 16-bit range.
        /// </summary>
        private void Convert(ref double[] C1, ref double[] C2, int channels, ref byte[] output)
        {
            // Mono writes C1.Length shorts. For example, 512 values make the 1024-byte mono chunk.
            if (channels == 1)
            {
                int bufferlength = C1.Length;

                unsafe
                {
                    fixed (byte* buffer = output)
                    {
                        short* ptr = (short*)buffer;

                        // The (short) cast truncates toward zero after clamping to the range of a
                        // 16-bit sample.
                        for (int n = 0; n < bufferlength; n++)
                        {
                            *ptr = (short)Math.Max(-32768.0, Math.Min(32767.0, C1[n] * 32767.0));

                            ptr += 1;
                        }
                    }
                }
            }
            else
            {
                int bufferlength = C1.Length / 2;

                unsafe
                {
                    fixed (byte* buffer = output)
                    {
                        short* ptr = (short*)buffer;

                        for (int n = 0; n < bufferlength; n++)
                        {
                            *ptr = (short)Math.Max(-32768.0, Math.Min(32767.0, C1[n] * 32767.0));
                            ptr += 1;
                            *ptr = (short)Math.Max(-32768.0, Math.Min(32767.0, C2[n] * 32767.0));
                            ptr += 1;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Square root of the mean square. An empty buffer gives NaN from 0 / 0.
        /// </summary>
        private double GetBufferRMS(double[] buffer)
        {
            double rms = 0;
            int N = buffer.Length;

            double sumsqr = 0;
            for (int n = 0; n < N; n++)
            {
                double val = buffer[n];
                double valsqr = val * val;
                sumsqr += valsqr;
            }
            rms = Math.Sqrt(sumsqr / N);

            return rms;
        }

        /// <summary>
        /// Maps a control value to a strength between 0 and 1 as (p / 20)² / 25, which equals p² /
        /// 10000. For example, 50 gives 0.25 and 100 gives 1; values past 100 are clamped to 1. A
        /// negative p gives the same result as its positive value.
        /// </summary>
        private float TranslatePitch(int PitchValue)
        {
            double percent = (double)PitchValue / 20.0;
            double sqr = Math.Pow(percent, 2.0);
            float fThePitch = (float)Math.Max(0.0, Math.Min(1.0, sqr / 25.0));
            return fThePitch;
        }

        #endregion
    }
}
