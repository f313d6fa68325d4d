/*
 * Measures the loudness of the audio in the playlist's temp file block by block, builds a per-bin
 * noise profile from that audio, and then reduces noise in it or rescales it, either inside a byte
 * array or by rewriting the file. The analysis overload FU(bool, float) fills the RMS, dB and
 * time-distortion envelopes. FU() then uses the dB envelope to choose blocks whose four-block
 * windows feed ComputeMean and ComputeStandardDeviation, which fill playlist.Mean and
 * playlist.StandardDeviation. The noise-reduction passes read those envelopes and statistics, so
 * they must already be filled; FU(int) runs analysis and profiling itself first. Every pass works
 * in blocks of yo sample frames, and each checks the shared cancelled flag that o_ sets and stops
 * early once it is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using ZalriDor.TimeMorph;

namespace A 
{
    /// <summary>
    /// Holds per-channel state that persists across calls: one rolling window and one transform
    /// object for each of two channels, indexed 0 for left or mono and 1 for right.
    /// </summary>
    public sealed class BT
    {
        /// <summary>
        /// Source of the audio format, the temp file name and the envelope and statistics
        /// collections that this class both reads and fills.
        /// </summary>
        private PlaylistHolder playlist;
        /// <summary>
        /// Polled inside every processing loop. Only the constructor and the o_ setter assign it,
        /// so once it is set, later calls on this instance stop at their first check.
        /// </summary>
        private bool cancelled;
        private bool analyzed;
        /// <summary>
        /// Two windows of yo*4 doubles (2048 with yo = 512). Each block shifts the oldest yo values
        /// out and appends the newest yo values.
        /// </summary>
        private double[][] rollingBuffers = new double[2][];
        private KX[] transforms = new KX[2];

        /// <summary>
        /// The windows are sized from yo at this point, so yo must not change afterwards or the
        /// shifting loops will index past them.
        /// </summary>
        public BT(PlaylistHolder holder)
        {
            playlist = holder;
            rollingBuffers[0] = new double[yo*4];
            rollingBuffers[1] = new double[yo*4];
            Array.Clear(rollingBuffers[0], 0, rollingBuffers[0].Length);
            Array.Clear(rollingBuffers[1], 0, rollingBuffers[1].Length);
            transforms[0] = new KX();
            transforms[1] = new KX();
            cancelled = false;
        }

        /// <summary>
        /// Set to true at the end of an analysis pass that was not cancelled, and set to false when
        /// that pass was cancelled.
        /// </summary>
        public bool Analyzed 
        {
            get { return analyzed; }
            set { analyzed = value; }
        }

        /// <summary>
        /// Write-only switch that requests cancellation. It has no getter and nothing here clears
        /// it again.
        /// </summary>
        public bool o_ 
        {
            set { cancelled = value; }
        }

        /// <summary>
        /// Reads the temp file in blocks and records one mono RMS value per block. It then maps
        /// each RMS value to a 0-to-4 log scale and marks each block as loud (0.2) or quiet (1.0).
        /// A positive seconds value limits how many bytes are counted; any other value leaves the
        /// large default limit in place.
        /// </summary>
        public void FU(bool flag, float seconds)
        {
            Int64 limit = 10000000000; // 10 gigabytes
            if (seconds > 0)
            {
                // For example, with BytesPerSecond = 176400 and seconds = 2, the limit is 352800
                // bytes.
                limit = (Int64) (playlist.BytesPerSecond * (float)seconds);
            }
            Int64 totalRead = 0;
            using (FileStream input = new FileStream(Path.Combine(NJ.FU.ZU, playlist.TempFile), FileMode.Open, FileAccess.Read))
            {
                int channels = playlist.Channels;
                int bitDepth = playlist.BitDepth;
                // One block holds yo frames of all channels. For 16-bit stereo that is 512 * 2 * 2
                // = 2048 bytes.
                int blockSize = yo * channels * (bitDepth / 8);
                byte[] buffer = new byte[blockSize];
                Array.Clear(buffer, 0, blockSize);
                // The envelopes are cleared before they are refilled, so running the analysis
                // again replaces the earlier results instead of adding to them.
                playlist.RMSEnvelope.Clear();
                playlist.DBEnvelope.Clear();
                playlist.TDEnvelope.Clear();
                playlist.AveRMS = 0;

                int bytesRead;
                while ((bytesRead = input.Read(buffer, 0, blockSize)) > 0 && totalRead < limit)
                {
                    if (cancelled) 
                    {
                        break;
                    }
                    totalRead += bytesRead;

                    #region Calculate Root Mean Square value
                    // Stereo frames are averaged to one channel, so the RMS measures the combined
                    // loudness of both channels.
                    double[] samples = ToMonoSamples(buffer, channels);

                    double rms = Rms(samples);
                    playlist.RMSEnvelope.Add(rms);
                    // Holds the running sum here; it becomes the average after the loop.
                    playlist.AveRMS += rms;

                    // Move rolling buffer up one
                    for (int i = 0; i < (yo*3); i++) 
                    {
                        // Slides the channel-0 window down by one block and puts this block's mono
                        // samples in its top quarter.
                        rollingBuffers[0][i] = rollingBuffers[0][i+yo];
                    }
                    for (int j = 0; j < yo; j++) 
                    {
                        rollingBuffers[0][j+(yo*3)] = samples[j];                        
                    }
                    #endregion

                    // Zeroing the buffer means a short final read leaves zeros in its tail rather
                    // than bytes from the previous block, so the last block's RMS includes zero
                    // padding.
                    Array.Clear(buffer, 0, blockSize);
                }
                playlist.AveRMS /= playlist.RMSEnvelope.Count;

                #region Calculate Decibel Map
                // Starts above any reachable RMS value so that the first nonzero block becomes the
                // minimum.
                double minRms = 1000000;
                double maxRms = 0;
                playlist.AveDB = 0;
                if (!cancelled)
                {
                    foreach (double value in playlist.RMSEnvelope)
                    {
                        if (cancelled)
                        {
                            break;
                        }
                        // Silent blocks (RMS 0) are kept out of the minimum, so the scale starts
                        // at the quietest block that has sound.
                        if (value != 0 && value < minRms)
                        {
                            minRms = value;
                        }
                        if (value > maxRms)
                        {
                            maxRms = value;
                        }
                    }

                    foreach (double value in playlist.RMSEnvelope)
                    {
                        if (cancelled)
                        {
                            break;
                        }
                        // Silent blocks, the quietest block and a file with a flat level all map
                        // to 0, which also avoids log10(0) and division by zero.
                        if (value == 0 || value-minRms == 0 || maxRms-minRms == 0)
                        {
                            playlist.DBEnvelope.Add(0);
                        }
                        else
                        {
                            // The position between min and max is scaled to 0..10000 before the
                            // log, which gives at most 4. For example, min 0.01, max 0.11 and
                            // value 0.06 give 0.5 * 10000 = 5000 and log10 = 3.70. Values very
                            // close to min come out negative.
                            double db = Math.Log10((value-minRms)/(maxRms-minRms)*10000);
                            playlist.DBEnvelope.Add(db);
                            playlist.AveDB += db;
                        }
                    }
                }
                #endregion
                #region Calculate time distortion map
                if (!cancelled)
                {
                    playlist.AveDB /= playlist.DBEnvelope.Count;
                    // The threshold is raised to at least 3.0, so a block counts as loud only if
                    // it lies at or above one tenth of the way from min to max.
                    if (playlist.AveDB < 3.0)
                    {
                        playlist.AveDB = 3.0;
                    }
                    float loudFactor = 0.2f;
                    foreach (double db in playlist.DBEnvelope)
                    {
                        if (cancelled)
                        {
                            break;
                        }
                        // TDEnvelope gets exactly one entry per block. ReduceNoise later indexes
                        // it by block number, and a value of 1.0 marks a quiet block.
                        if (db >= playlist.AveDB)
                        {
                            playlist.TDEnvelope.Add(loudFactor);
                        }
                        else
                        {
                            float quietFactor = 1.0f;
                            playlist.TDEnvelope.Add(quietFactor);
                        }
                    }
                }
                #endregion
                input.Close();
            }
            Analyzed = !cancelled;
        }

        /// <summary>
        /// In-memory noise reduction of data, which must hold interleaved samples in the playlist's
        /// format. The result has the same length as data. The envelopes and the Mean and
        /// StandardDeviation arrays must already be filled by FU(bool, float) and FU().
        /// </summary>
        public byte[] FU(int level, byte[] data)
        {
            float strength = StrengthFromLevel(level);
            byte[] result = new byte[data.Length];

            bool leftReady = transforms[0].FU(yo * 4, 4, playlist.BitDepth, playlist.Channels, playlist.SampleRate);
            bool rightReady = transforms[1].FU(yo * 4, 4, playlist.BitDepth, playlist.Channels, playlist.SampleRate);

            int channels = playlist.Channels;
            int bitDepth = playlist.BitDepth;
            int blockSize = yo * channels * (bitDepth / 8);
            // The windows are cleared, so the first blocks are processed against zeros rather than
            // against samples left over from an earlier call.
            Array.Clear(rollingBuffers[0], 0, rollingBuffers[0].Length);
            Array.Clear(rollingBuffers[1], 0, rollingBuffers[1].Length);
            int blockIndex = 0;
            byte[] block = new byte[blockSize];
            // Half the block length in bytes is enough for one channel of 16-bit samples. For
            // stereo only the first yo entries are filled.
            double[] left = new double[block.Length/2];
            double[] right = new double[block.Length/2];
            byte[] output = new byte[blockSize];
            int remaining = data.Length;
            int offset = 0;
            while (remaining > 0 && !cancelled)
            {
                // The final block can be shorter than blockSize. Its tail still holds bytes from
                // the previous block, but only count bytes are copied into the result.
                int count = Math.Min(blockSize, remaining);
                Array.Copy(data, offset, block, 0, count);
                SplitChannels(block, playlist.Channels, ref left, ref right);
                double[] processedLeft = ReduceNoise(left, 0, strength, blockIndex); // left
                double[] processedRight = ReduceNoise(right, 1, strength, blockIndex); // right
                MergeChannels(ref processedLeft, ref processedRight, playlist.Channels, ref output);
                Array.Copy(output, 0, result, offset, count);
                remaining -= count;
                offset += count;
                blockIndex++;
            }
            transforms[1].FU();
            transforms[0].FU();
            return result;
        }

        /// <summary>
        /// Noise reduction on the temp file in place. It first analyzes the whole file and builds
        /// the noise profile, then processes every block and replaces the file. The values passed
        /// to TJ.FU.UU run from 30 to 90 during this pass.
        /// </summary>
        public void FU(int level)
        {
            float strength = StrengthFromLevel(level);
            // A seconds value of -1 keeps the default byte limit, so the envelopes cover the whole
            // file.
            FU(false, -1);
            // Builds Mean and StandardDeviation from the envelopes just computed. This must run
            // before the loop below, because ReduceNoise reads both arrays.
            FU();
            bool leftReady = transforms[0].FU(yo * 4, 4, playlist.BitDepth, playlist.Channels, playlist.SampleRate);
            bool rightReady = transforms[1].FU(yo * 4, 4, playlist.BitDepth, playlist.Channels, playlist.SampleRate);

            int channels = playlist.Channels;
            int bitDepth = playlist.BitDepth;
            int blockSize = yo * channels * (bitDepth / 8);
            Array.Clear(rollingBuffers[0], 0, rollingBuffers[0].Length);
            Array.Clear(rollingBuffers[1], 0, rollingBuffers[1].Length);
            int blockIndex = 0;
            string sourcePath = Path.Combine(NJ.FU.ZU, playlist.TempFile);
            using(FileStream input = new FileStream(sourcePath, FileMode.Open, FileAccess.Read))
            {
                Int64 totalLength = input.Length;
                Int64 totalRead = 0;
                string tempPath = Path.GetTempFileName();
                using (FileStream output = new FileStream(tempPath, FileMode.Create, FileAccess.Write))
                {
                    byte[] block = new byte[blockSize];
                    double[] left = new double[block.Length / 2];
                    double[] right = new double[block.Length / 2];
                    byte[] processed = new byte[blockSize]; 
                    int bytesRead = input.Read(block, 0, blockSize);
                    while(bytesRead > 0)
                    {
                        if (cancelled)
                        {
                            break;
                        }
                        totalRead += bytesRead;
                        // Maps the fraction of bytes read onto 30..90. An empty file never enters
                        // the loop, so totalLength is never 0 here.
                        int progress = (int)(totalRead * 60 / totalLength) + 30;
                        TJ.FU.UU(progress, YH.FU(29914));

                        SplitChannels(block, playlist.Channels, ref left, ref right);
                        double[] processedLeft = ReduceNoise(left, 0, strength, blockIndex); // left
                        double[] processedRight = ReduceNoise(right, 1, strength, blockIndex); // right
                        MergeChannels(ref processedLeft, ref processedRight, playlist.Channels, ref processed);
                        // Only bytesRead bytes are written, so a short last block does not add
                        // stale bytes to the file and the file length stays the same.
                        output.Write(processed, 0, bytesRead);
                        blockIndex++;
                        bytesRead = input.Read(block, 0, blockSize);
                    }

                    output.Flush();
                    output.Close();
                }
                input.Close();
                try
                {
                    // The source is overwritten only when the pass finished. A cancelled run
                    // leaves the original file untouched.
                    if (!cancelled) File.Copy(tempPath, sourcePath, true); // Overwrite the existing file
                }
                finally
                {
                    // The temp file is deleted even if the copy throws.
                    File.Delete(tempPath);
                }
            }
            transforms[1].FU();
            transforms[0].FU();
        }

        /// <summary>
        /// Pushes yo new samples into this channel's 2048-sample window, obtains a spectrum of that
        /// window, and attenuates bins that fall within one standard deviation above the noise
        /// mean. It then writes the resynthesized samples to the result. Quiet blocks are reduced
        /// four times as strongly as loud ones.
        /// </summary>
        private double[] ReduceNoise(
            double[] samples,
            int channel, // channel
            float strength,
            int blockIndex
            )
        {
            double[] result = null;
            try
            {
                if (samples != null)
                {
                    // Twice the window length is allocated so that the values
                    // transforms[channel].UU writes can be read as real and imaginary pairs.
                    double[] spectrum = new double[rollingBuffers[channel].Length * 2];
                    result = new double[samples.Length];

                    // Move rolling buffer up one
                    for (int i = 0; i < (yo * 3); i++)
                    {
                        rollingBuffers[channel][i] = rollingBuffers[channel][i + yo];
                    }
                    for (int j = 0; j < yo; j++)
                    {
                        // New samples pass through the soft clipper FU(double) before they enter
                        // the window, which limits their size above 0.7.
                        rollingBuffers[channel][j + (yo * 3)] = FU(samples[j]);
                    }

                    transforms[channel].UU(rollingBuffers[channel], spectrum);
                    // Only the first 1024 pairs are scaled; any other values in spectrum pass
                    // through unchanged.
                    for (int bin = 0; bin < 1024; bin++)
                    {
                        double real = (spectrum[2 * bin]);
                        double imaginary = (spectrum[2 * bin + 1]);
                        // For example, real 3 and imaginary 4 give a magnitude of 2 * 5 = 10.
                        double magnitude = 2 * System.Math.Sqrt(real*real+imaginary*imaginary);
                        if (magnitude > 0)
                        {
                            float factor = strength*0.5f;
                            // A quiet block uses four times the loud factor. With strength 0.5 the
                            // factor is 1.0 for quiet blocks and 0.25 for loud ones.
                            if (playlist.TDEnvelope[blockIndex] == 1.0f)
                            {
                                factor = strength*2.0f;
                            }
                            // Subtracts the scaled noise mean, floored at zero. With Mean 10,
                            // factor 1.0 and magnitude 14, reduced is 4 and gain is 4/14, about
                            // 0.29.
                            double reduced = magnitude - playlist.Mean[bin]*factor;
                            if (reduced < 0)
                            {
                                reduced = 0;
                            }
                            double gain = reduced/magnitude;
                            // The gain applies only below Mean plus StandardDeviation. With Mean
                            // 10 and StandardDeviation 6, magnitude 14 is scaled but 17 is left as
                            // it is.
                            if (magnitude < playlist.Mean[bin] + playlist.StandardDeviation[bin])
                            {
                                spectrum[bin*2] *= gain;
                                spectrum[bin*2+1] *= gain;
                            }
                        }
                    }
                    // transforms[channel].KU fills result from the modified spectrum. result has
                    // the length of samples, not of the window.
                    transforms[channel].KU(spectrum, result);
                }
            }
            catch (Exception)
            {
            }
            // Any exception is swallowed. The caller then gets the array allocated so far, which
            // is null if samples was null or if the failure came before allocation. This includes
            // a blockIndex beyond TDEnvelope.
            return result;
        }

        /// <summary>
        /// Soft clipper that is symmetric around zero. Magnitudes up to 0.7 pass unchanged,
        /// magnitudes between 0.7 and 1 are compressed toward 0.85, and magnitudes above 1 become
        /// exactly 0.85. The sign is restored at the end.
        /// </summary>
        public double FU(double value)
        {
            double knee = 0.70;
            double result = value;
            bool negative = false;
            if (value < 0)
            {
                value = -value;
                negative = true;
            }
            if (value < knee)
            {
                result = value;
            }
            if (value > knee)
            {
                // With d = value - 0.7, the result is 0.7 + d / (1 + (d / 0.3)²). For 0.85: d =
                // 0.15, (0.5)² = 0.25, and 0.15 / 1.25 = 0.12, giving 0.82. At 1.0 this gives
                // 0.85, matching the clamp below.
                result = knee + (value-knee)/(1+(value-knee)/(1-knee)*((value-knee)/(1-knee)));
            }
            if (value > 1)
            {
                result = (knee+1)/2;
            }
            if (negative)
            {
                result = -result;
            }
            return result;
        }

        //  Sort the DB envelope map and insert into a dictionary of <double, int> tuples.
        public void FU()
        {
            // Only transforms[0] is set up here, because ComputeMean and ComputeStandardDeviation
            // use that transform alone. It is released again at the end.
            bool ready = transforms[0].FU(yo * 4, 4, playlist.BitDepth, playlist.Channels, playlist.SampleRate);
            TJ.FU.UU(0, YH.FU(29963));
            SortedDictionary<double, int> sorted = new SortedDictionary<double, int>();
            int progress = 0;
            for (int i = 0; i < playlist.DBEnvelope.Count; i++)
            {
                if (cancelled)
                {
                    break;
                }
                double key = playlist.DBEnvelope[i];
                // Equal dB values are nudged up by 1e-6 until they are unique, so each block keeps
                // its own entry in the dictionary.
                while (sorted.ContainsKey(key))
                {
                    key += 0.000001;
                }
                // Blocks with a dB value of 0 or less are left out of the profile. That includes
                // silent blocks, the quietest block and blocks very near it.
                if (key > 0)
                {
                    sorted.Add(key, i);
                }
                // Integer division keeps this step in the range 0..9. ComputeMean then continues
                // from 10.
                progress = (i*10)/playlist.DBEnvelope.Count;
                TJ.FU.UU(progress, YH.FU(29963));
            }

            // The mean must be complete before the standard deviation pass, because that pass
            // subtracts playlist.Mean from each spectrum.
            ComputeMean(ref sorted);
            ComputeStandardDeviation(ref sorted);

            transforms[0].FU();
        }

        /// <summary>
        /// In-memory volume change. percent 100 leaves samples unchanged, 50 halves them, and
        /// values above 100 amplify them. MergeChannels clamps the result to the 16-bit range.
        /// </summary>
        public byte[] UU(int percent, byte[] data)
        {
            float gain = percent / 100f;
            byte[] result = new byte[data.Length];
            int channels = playlist.Channels;
            int bitDepth = playlist.BitDepth;
            int blockSize = yo * channels * (bitDepth / 8);
            byte[] block = new byte[blockSize];
            double[] left = new double[block.Length / 2];
            double[] right = new double[block.Length / 2];
            byte[] output = new byte[blockSize];
            int remaining = data.Length;
            int offset = 0;
            while (remaining > 0 && !cancelled)
            {
                int count = Math.Min(blockSize, remaining);
                Array.Copy(data, offset, block, 0, count);
                SplitChannels(block, playlist.Channels, ref left, ref right);
                double[] scaledLeft = Scale(left, gain); // left
                double[] scaledRight = Scale(right, gain); // right
                MergeChannels(ref scaledLeft, ref scaledRight, playlist.Channels, ref output);
                Array.Copy(output, 0, result, offset, count);
                remaining -= count;
                offset += count;
            }
            return result;
        }

        /// <summary>
        /// File version of the volume change. It runs at the end of the overall progress range,
        /// with the value passed to TJ.FU.UU going from 90 to 100, and replaces the temp file only
        /// if the pass is not cancelled.
        /// </summary>
        public void UU(int percent)
        {
            float gain = percent / 100f;
            int channels = playlist.Channels;
            int bitDepth = playlist.BitDepth;
            int blockSize = yo * channels * (bitDepth / 8);
            string sourcePath = Path.Combine(NJ.FU.ZU, playlist.TempFile);
            int progress = 90;
            TJ.FU.UU(progress, YH.FU(30020));
            using (FileStream input = new FileStream(sourcePath, FileMode.Open, FileAccess.Read))
            {
                Int64 totalLength = input.Length;
                Int64 totalRead = 0;
                string tempPath = Path.GetTempFileName();
                using (FileStream output = new FileStream(tempPath, FileMode.Create, FileAccess.Write))
                {
                    byte[] block = new byte[blockSize];
                    byte[] processed = new byte[blockSize];
                    double[] left = new double[block.Length/2];
                    double[] right = new double[block.Length/2];
                    int bytesRead = input.Read(block, 0, blockSize);
                    while (bytesRead > 0)
                    {
                        if (cancelled)
                        {
                            break;
                        }
                        totalRead += bytesRead;
                        // Maps the fraction of bytes read onto 90..100. An empty file skips the
                        // loop, so this never divides by zero.
                        progress = (int)(totalRead*10/totalLength)+90;
                        TJ.FU.UU(progress, YH.FU(30020));

                        SplitChannels(block, playlist.Channels, ref left, ref right);
                        double[] scaledLeft = Scale(left, gain); // left
                        double[] scaledRight = Scale(right, gain); // right
                        MergeChannels(ref scaledLeft, ref scaledRight, playlist.Channels, ref processed);
                        output.Write(processed, 0, bytesRead);
                        bytesRead = input.Read(block, 0, blockSize);
                    }
                    progress = 100;
                    TJ.FU.UU(progress, YH.FU(30020));
                    output.Flush();
                    output.Close();
                }
                input.Close();
                try
                {
                    if (!cancelled) File.Copy(tempPath, sourcePath, true); // Overwrite the existing file
                }
                finally
                {
                    File.Delete(tempPath);
                }
            }
        }
        /// <summary>
        /// Returns a new array, so the caller's split buffers are not modified.
        /// </summary>
        private double[] Scale(double[] samples, float gain)
        {
            double[] result = new double[samples.Length];
            for (int i = 0; i < samples.Length; i++)
            {
                result[i] = samples[i]*gain;
            }
            return result;
        }

        /// <summary>
        /// Adds up, element by element, the 2048-value spectrum of every selected block's
        /// four-block window, then divides by the number of entries. The window starts one block
        /// before the selected block and ends two blocks after it.
        /// </summary>
        private void ComputeMean(ref SortedDictionary<double, int> entries)
        {
            int channels = playlist.Channels;
            int bitDepth = playlist.BitDepth;
            int blockSize = yo * channels * (bitDepth / 8);
            using (FileStream input = new FileStream(Path.Combine(NJ.FU.ZU, this.playlist.TempFile), FileMode.Open, FileAccess.Read))
            {
                int progress = 0;
                int processedCount = 0;
                int total = entries.Count;
                foreach (KeyValuePair<double, int> entry in entries)
                {
                    if (cancelled)
                    {
                        break;
                    }
                    int blockIndex = entry.Value;
                    // The window covers blocks index-1 through index+2, so each selected block
                    // sits second in its window of four.
                    int first = blockIndex - 1;
                    int last = blockIndex + 2;
                    double[] frame = new double[yo * 4];
                    byte[] block = new byte[blockSize];
                    int slot = 0;
                    for (int i = first; i <= last; i++)
                    {
                        int index = i;
                        // Indexes wrap around the block count taken from TDEnvelope. For example,
                        // block 0 uses blocks Count-1, 0, 1 and 2. Only one wrap is applied, so
                        // this assumes at least three blocks.
                        if (index < 0)
                        {
                            index = playlist.TDEnvelope.Count + index;
                        }
                        if (index >= playlist.TDEnvelope.Count)
                        {
                            index -= playlist.TDEnvelope.Count;
                        }
                        // The block number is multiplied by blockSize to give a byte offset, which
                        // relies on the file holding the same blocks the analysis counted.
                        int position = index * blockSize;
                        input.Seek(position, SeekOrigin.Begin);
                        int bytesRead = input.Read(block, 0, blockSize);

                        double[] samples = ToMonoSamples(block, channels);
                        for (int j = 0; j < samples.Length; j++)
                        {
                            frame[j + yo*slot] = samples[j];
                        }
                        slot++;
                    }

                    double[] spectrum = new double[2048];
                    double[] spectrumAux = new double[2048];
                    // transforms[0].FU is called with the window and two 2048-value arrays; only
                    // the first array is accumulated below.
                    transforms[0].FU(frame, spectrum, spectrumAux);
                    for (int k = 0; k < spectrum.Length; k++)
                    {
                        playlist.Mean[k] += spectrum[k];
                    }
                    processedCount++;
                    // Reported progress runs from 10 up to 20 over all the entries.
                    progress = (processedCount*10)/total+10;
                    TJ.FU.UU(progress, YH.FU(30077));
                }
                for (int k = 0; k < playlist.Mean.Length; k++)
                {
                    // Divides by the entry count. If no block passed the key > 0 test, this is a
                    // division by zero in double arithmetic.
                    playlist.Mean[k] /= entries.Count;
                }
                input.Close();
            }
        }
        /// <summary>
        /// Recomputes the same four-block window spectra as ComputeMean and accumulates their
        /// squared deviations from playlist.Mean. The result is a population standard deviation per
        /// element, dividing by N rather than N-1.
        /// </summary>
        private void ComputeStandardDeviation(ref SortedDictionary<double, int> entries)
        {
            int channels = playlist.Channels;
            int bitDepth = playlist.BitDepth;
            int blockSize = yo * channels * (bitDepth / 8);
            using (FileStream input = new FileStream(Path.Combine(NJ.FU.ZU, playlist.TempFile), FileMode.Open, FileAccess.Read))
            {
                double[] squaredSums = new double[2048];
                int progress = 0;
                int processedCount = 0;
                int total = entries.Count;
                foreach (KeyValuePair<double, int> entry in entries)
                {
                    if (cancelled)
                    {
                        break;
                    }
                    int blockIndex = entry.Value;
                    int first = blockIndex - 1;
                    int last = blockIndex + 2;
                    double[] frame = new double[yo * 4];
                    byte[] block = new byte[blockSize];
                    int slot = 0;
                    for (int i = first; i <= last; i++)
                    {
                        int index = i;
                        if (index < 0)
                        {
                            index = playlist.TDEnvelope.Count + index;
                        }
                        if (index >= playlist.TDEnvelope.Count)
                        {
                            index -= playlist.TDEnvelope.Count;
                        }
                        int position = index * blockSize;
                        input.Seek(position, SeekOrigin.Begin);
                        int bytesRead = input.Read(block, 0, blockSize);
                        double[] samples = ToMonoSamples(block, channels);

                        for (int j = 0; j < samples.Length; j++)
                        {
                            frame[j + yo*slot] = samples[j];
                        }
                        slot++;
                    }

                    double[] spectrum = new double[2048];
                    double[] spectrumAux = new double[2048];
                    transforms[0].FU(frame, spectrum, spectrumAux);
                    for (int k = 0; k < spectrum.Length; k++)
                    {
                        // Uses the finished mean, so this pass has to run after ComputeMean.
                        double deviation = spectrum[k]-playlist.Mean[k];
                        squaredSums[k] += deviation*deviation;
                    }
                    // progress is computed before processedCount is incremented, so the first
                    // entry reports 20.
                    progress = (processedCount*10)/total+20;
                    TJ.FU.UU(progress, YH.FU(30132));
                    processedCount++;
                }
                for (int k = 0; k < squaredSums.Length; k++)
                {
                    // For example, deviations of 2 and -2 over two entries give sqrt(8 / 2) = 2.
                    playlist.StandardDeviation[k] = Math.Sqrt(squaredSums[k]/entries.Count);
                }
                input.Close();
            }
        }
        /// <summary>
        /// Gives yo mono samples per block for one or two channels. Any channel count other than 1
        /// is treated as stereo.
        /// </summary>
        private double[] ToMonoSamples(byte[] data, int channels)
        {
            double[] result = null;
            if (1 == channels) // mono
            {
                result = MonoBytesToSamples(data);
            }
            else
            {
                result = StereoBytesToMonoSamples(data);
            }
            return result;
        }
        
        /// <summary>
        /// Reads the bytes as signed 16-bit samples in machine byte order and scales them by
        /// 1/32767, so -32768 maps to slightly below -1.
        /// </summary>
        private unsafe double[] MonoBytesToSamples(byte[] data)
        {
            double[] result = null;
            int count = data.Length/2;
            result = new double[count];
            fixed (byte* bytes = data)
            {
                short* sample = (short*)bytes;
                for (int i = 0; i < count; i++)
                {
                    result[i] = (*sample)/32767.0;
                    sample++;
                }
            }
            return result;
        }
        private unsafe double[] StereoBytesToMonoSamples(byte[] data)
        {
            double[] result = null;
            int count = data.Length/4;
            result = new double[count];
            fixed (byte* bytes = data)
            {
                short* sample = (short*) bytes;
                for (int i = 0; i < count; i++)
                {
                    double left = *sample;
                    sample++;
                    double right = *sample;
                    sample++;
                    // Averages the left and right channels before scaling. For example, 1000 and
                    // 3000 give 2000 / 32767, about 0.061.
                    result[i] = (left + right)/2.0/32767.0;
                }
            }
            return result;
        }
        /// <summary>
        /// De-interleaves 16-bit frames into the caller's arrays, which must hold at least
        /// data.Length / 2 / channels entries. For mono, right is never written and keeps whatever
        /// values it held before.
        /// </summary>
        private unsafe void SplitChannels(byte[] data, int channels, ref double[] left, ref double[] right)
        {
            int count = data.Length/2/channels; // length of left / right array
            fixed (byte* bytes = data)
            {
                short* sample = (short*) bytes;
                for (int i = 0; i < count; i++)
                {
                    double leftValue = *sample;
                    sample++;
                    left[i] = leftValue/32767.0;
                    if (channels == 2)
                    {
                        double rightValue = *sample;
                        sample++;
                        right[i] = rightValue/32767.0;
                    }
                }
            }
        }
        /// <summary>
        /// Inverse of SplitChannels. It clamps each scaled value to the 16-bit range and truncates
        /// it toward zero. For example, 1.2 * 32767 = 39320 becomes 32767.
        /// </summary>
        private unsafe void MergeChannels(ref double[] left, ref double[] right, int channels, ref byte[] output)
        {
            if (channels == 1) // mono
            {
                int count = left.Length;
                fixed (byte* bytes = output)
                {
                    short* sample = (short*) bytes;
                    for (int i = 0; i < count; i++)
                    {
                        *sample = (short)Math.Max(-32768.0, Math.Min(32767.0, left[i]*32767.0));
                        sample++;
                    }
                }
            }
            else
            {
                // The split arrays are sized at twice the number of frames for stereo, so half
                // their length is the yo frames actually filled.
                int count = left.Length/2;
                fixed (byte* bytes = output)
                {
                    short* sample = (short*) bytes;
                    for (int i = 0; i < count; i++)
                    {
                        *sample = (short)Math.Max(-32768.0, Math.Min(32767.0, left[i]*32767.0));
                        sample++;
                        *sample = (short)Math.Max(-32768.0, Math.Min(32767.0, right[i]*32767.0));
                        sample++;                        
                    }
                }
            }
        }

        /// <summary>
        /// Square root of the mean of the squared samples. For example, samples 0.3 and -0.4 give
        /// sqrt((0.09 + 0.16) / 2), about 0.354.
        /// </summary>
        private double Rms(double[] samples)
        {
            int count = samples.Length;
            double sum = 0;
            for (int i = 0; i < count; i++)
            {
                double value = samples[i];
                double square = value*value;
                sum += square;
            }
            return System.Math.Sqrt((double) sum / (double) count);
        }
        /// <summary>
        /// Maps level to (level / 20)² / 25, clamped to 0..1. Level 50 gives 0.25 and level 100 or
        /// more gives 1. Because the value is squared, a negative level maps like its positive
        /// counterpart.
        /// </summary>
        private float StrengthFromLevel(int level)
        {
            double scaled = System.Math.Pow(level/20.0, 2);
            return (float) System.Math.Max(0, System.Math.Min(1, scaled/25));
        }
        /// <summary>
        /// Block length in sample frames. Four blocks form the 2048-sample window that the
        /// transforms and the rolling windows assume.
        /// </summary>
        public static int yo = 512;
    }
}
