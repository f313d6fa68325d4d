using System;
using System.Runtime.InteropServices;
using System.IO;
using System.Threading;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ZalriDor.TimeMorph
{
	/// <summary>
	/// Singleton that decodes clips into PCM temp files under A.ConfigSettings.Instance.TempFolder, tracks
	/// them by ID and caches waveform peaks per channel.
	/// </summary>
	public sealed class BufferedFile
	{
		#region --Members--
		PcmFormat pcmFormat;
		Thread thread;
		AudioDecoder audio;
		FileStream fsOut;
		long totalBytes;
		PcmInfo pcmInfo;
		long numBytesToWrite;
		bool m_bStopEncode;
		GCHandle pinnedArray;
		int lastPCent;
		long timeLess;
		AutoResetEvent autoEvent;
		byte[] encodeArr;
		List<PlaylistHolder> clips = new List<PlaylistHolder>();
		Dictionary<Guid, PlaylistHolder> fileClips = new Dictionary<Guid, PlaylistHolder>();
		// one waveform cache per channel
		Dictionary<int, VoiceAgain.ValueRange>[] waveCaches = new Dictionary<int, VoiceAgain.ValueRange>[2];
		// the main accompaniment track
		PlaylistHolder mainAccompaniment = null;
		List<PlaylistHolder> overdubs = new List<PlaylistHolder>();
		Thread[] spawned = new Thread[2];
		FileStream[] sstreams = new FileStream[2];
		Form parent;
		static BufferedFile me;
		#endregion
		#region --Constructor--
		/// <summary>
		/// The static constructor creates the only instance, and GetBF hands it out.
		/// </summary>
		static BufferedFile() { me = new BufferedFile(); }
		private BufferedFile()
		{
			lastPCent = -1;
			timeLess = long.MaxValue;

			fsOut = null;
			autoEvent = null;
			// init stuff
			pcmInfo = new PcmInfo(FileEventCB);
			pcmFormat = new PcmFormat();
			waveCaches[0] = new Dictionary<int, VoiceAgain.ValueRange>();
			waveCaches[1] = new Dictionary<int, VoiceAgain.ValueRange>();
			VoiceAgain.UpdateDispatcher.Instance.WaveDataRequested += CacheNextWaveData;
			VoiceAgain.UpdateDispatcher.Instance.ResetRequested += ResetHandler;
		}
		#endregion
		#region --"Properties"--
		public PlaylistHolder PlayFile
		{
			get { return mainAccompaniment; }
		}
		public List<PlaylistHolder> PlayFiles
		{
			get { return clips; }
		}
		// returns the singleton buffered file
		public static BufferedFile GetBF
		{
			get { return me; }
		}
		#endregion
		#region --Encoding Methods--
		// translates a given audio file, once complete, events will be thrown back at the parent
		private bool EncodeWaveFile(PlaylistHolder ph, double maxSeconds, string outFilename, out int channels, out int sampleRate)
		{
			string filename = ph.Filepath;
			lastPCent = -1;
			bool ret = false;
			channels = 2;
			sampleRate = 44100;

			// This sets the output byte cap. For example, BytesPerSecond 176400 with maxSeconds 10
			// gives 1,764,000 bytes. A maxSeconds of zero or less leaves the cap at long.MaxValue.
			timeLess = long.MaxValue;
			if (maxSeconds > 0)
				timeLess = (long)(ph.BytesPerSecond * maxSeconds);

			// create class members
			audio = new AudioDecoder();

			int bits = 0, chans = 0, freq = 0;
			Exception failure = null;
			if (audio.InitFileRead(filename))
			{
				try
				{
					// create the file that we will write to
					fsOut = new FileStream(outFilename, FileMode.Create, FileAccess.Write);

					totalBytes = 0;

					// create our buffered write
					audio.GetFormat(ref bits, ref chans, ref freq);
					// Only 8 or 16 bit, mono or stereo input is accepted. Anything else returns
					// false with channels and sampleRate left at 2 and 44100.
					if ((bits == 8 || bits == 16) && (chans == 2 || chans == 1))
					{
						channels = chans;
						sampleRate = freq;
						bool bres = pcmFormat.InitFormat(bits, chans, freq);
						// 8-bit input is asked for as 16-bit output, so the buffer below is sized
						// for 16-bit samples.
						if (bits != 16)  { bits  = 16; bool bpcm = audio.SetFormat(bits, chans, freq); }
						// The buffer holds two seconds of output. For example, 44100 * 2 channels
						// * 2 bytes * 2 = 352,800 bytes.
						int numBytesPerSec = freq * chans * (bits / 8) * 2;
						encodeArr = new Byte[numBytesPerSec];
						// make the memory fixed in place
						if (pinnedArray.IsAllocated) { pinnedArray.Free(); }
						// The array is pinned so the native address handed to the decoder stays
						// valid while it fills the buffer.
						pinnedArray = GCHandle.Alloc(encodeArr, GCHandleType.Pinned);
						// now do the burn
						if (audio.SetBufferPtr(pinnedArray.AddrOfPinnedObject(), numBytesPerSec, pcmInfo))
						{
							//do our processing, but wait when done
							autoEvent = new AutoResetEvent(false);
							//update the meter before
							numBytesToWrite = audio.GetLengthInMS() * (freq * chans * (bits / 8)) / 1000;
							if (audio.Process())
							{
								// This blocks until FileEventCB receives the zero-length call that
								// marks the end of decoding.
								bool bSignaled = autoEvent.WaitOne();

								audio.EndProcess();
								pinnedArray.Free();
								// did it finish successfully
								ret = true;
							}
						}
					}
				}
				catch (Exception e)
				{
					failure = e;
				}
				finally
				{
					// close the output file; a failed one is removed, so no partial file is
					// later taken for the whole recording, and a closed one is let go, so the
					// next decode does not flush it again
					if (fsOut != null)
					{
						fsOut.Flush();
						fsOut.Close();
						fsOut = null;
						if (!ret) File.Delete(outFilename);
					}
				}

				pcmFormat.ShutDown();
				audio.ShutDown();
				// The cause of a failure goes to the caller once the decoder is shut down.
				if (failure != null) throw failure;
			}

			return ret;
		}
		/// <summary>
		/// The decoder calls this with a byte count: zero means decoding ended, and any other value
		/// is the number of bytes now in encodeArr.
		/// </summary>
		private void FileEventCB(int totalBytes)
		{
			if (totalBytes == 0)
			{
				autoEvent.Set();
			}
			else
			{
				// Once the byte cap is reached nothing more is written, and the threshold event is
				// raised one time only, because m_bStopEncode guards it.
				if (this.totalBytes >= timeLess)
				{
					if (!m_bStopEncode)
					{
						m_bStopEncode = true;
						VoiceAgain.UpdateDispatcher.Instance.RaiseDecodeLimitReached();
					}
					return;
				}
				// write the file
				fsOut.Write(encodeArr, 0, totalBytes);
				// update stuff
				this.totalBytes += totalBytes;
				if (numBytesToWrite > 0)
				{
					// For example, 88,200 of 176,400 bytes gives 50. Progress is reported only
					// when the whole percent changes.
					int PCent = (int)(this.totalBytes * 100 / numBytesToWrite);
					if (lastPCent != PCent)
					{
						lastPCent = PCent;
						VoiceAgain.UpdateDispatcher.Instance.RaiseLoadProgressChanged(PCent, string.Empty);
					}
				}
			}
		}
		private PlaylistHolder GetBestMatchingLoadedAudio()
		{
			return mainAccompaniment;
		}
		// Remove and delete ALL clips, reset window
		public void EmptyWaveData()
		{
			clips.Clear();
			fileClips.Clear();
			mainAccompaniment = null;
			ClearAllWaveCaches();
			lastPCent = -1;
		}
		// Remove a clip and delete its temporary file
		public void RemoveAudioClip(PlaylistHolder ph)
		{
			if (ph != null)
			{
				bool bRemoved = clips.Remove(ph);
				// remove with prejudice
				string filename = Path.Combine(A.ConfigSettings.Instance.TempFolder, ph.TempFile);
				if (File.Exists(filename))
				{
					try { File.Delete(filename); } catch { }
				}
				fileClips.Remove(ph.ID);

				ClearAllWaveCaches();

				// The main accompaniment is cleared whether or not ph was that clip.
				mainAccompaniment = null;
			}
		}
		// find if a clip with the given path already exists
		public PlaylistHolder FindClipWithPath(string path)
		{
			PlaylistHolder retVal = null;
			foreach (PlaylistHolder ph in clips)
			{
				if (ph.Filepath == path)
				{
					retVal = ph;
					break;
				}
			}
			return retVal;
		}
		public void AbortSave()
		{
			m_bStopEncode = true;

			AudioDecoder doAudio = this.audio;
			if (doAudio != null) doAudio.EndProcess();
		}
		public bool HasPlaylistHolder(PlaylistHolder ph)
		{
			bool retval = false;
			if (fileClips.ContainsKey(ph.ID))
				retval = true;
			return retval;
		}
		public void EncodePlaylistHolderAsync(PlaylistHolder ph)
		{
			VoiceAgain.UpdateDispatcher.Instance.RaiseSetPlayingRequested(false);
			// abort the current operation
			if (thread != null && thread.IsAlive)
			{
				thread.Abort();
				bool bJoined = thread.Join(250);
			}

			ParameterizedThreadStart pts = new ParameterizedThreadStart(this.EncodePlaylistHolderCallback);
			// The stop flag is reset before the new thread starts, so a stale abort does not
			// cancel it.
			m_bStopEncode = false;

			thread = new Thread(pts);
			thread.Start(ph);
		}
		private void EncodePlaylistHolderCallback(object obj)
		{
			PlaylistHolder ph = obj as PlaylistHolder;
			bool ch = false;
			bool ret = BufferedFile.GetBF.LoadPlaylistHolder(ph, -1f, out ch);
			VoiceAgain.UpdateDispatcher.Instance.RaiseRecordingLoaded(ph);
		}
		public void UnloadSpecificPlaylistHolder(PlaylistHolder ph)
		{
			if (fileClips.ContainsKey(ph.ID))
			{
				try
				{
					string filename = Path.Combine(A.ConfigSettings.Instance.TempFolder, ph.TempFile);
					File.Delete(filename);
				}
				catch
				{
				}
				bool bWasRemoved = fileClips.Remove(ph.ID);
			}
		}
		// Re-encode a specified clip
		public void LoadSpecificPlaylistHolder(PlaylistHolder ph)
		{
			if (fileClips.ContainsKey(ph.ID))
			{
				try
				{
					string filename = Path.Combine(A.ConfigSettings.Instance.TempFolder, ph.TempFile);
					File.Delete(filename);
				}
				catch (Exception ex) 
				{
					string msg = ex.Message;
				}
				bool bWasRemoved = fileClips.Remove(ph.ID);
			}
			bool ch = false;
			bool ret = BufferedFile.GetBF.LoadPlaylistHolder(ph, -1f, out ch);
		}

		#endregion
		#region --Load Methods--
		// load a playholder in to the cache
		public bool LoadPlaylistHolder(PlaylistHolder ph, double maxSeconds, out bool bHasChannels)
		{
			bHasChannels = false;
			bool bRes = false;
			if (fileClips.ContainsKey(ph.ID) == false)
			{
				string filename = string.Empty;
				filename = Path.Combine(A.ConfigSettings.Instance.TempFolder, ph.TempFile);
				if (File.Exists(filename))
				{
					fileClips.Add(ph.ID, ph);
					clips.Add(ph);
					bHasChannels = true;
				}
				else
				{
					// at write-time, encode the wave and attach the info to the audio
					int numChannels, sampleRate;
					// CD tracks are passed -1, so maxSeconds is not applied to them.
					if (ph.IsCDTrack)  bRes = EncodeCDPlaylistHolder(ph, -1f, filename);
					else
					{
						numChannels = 2;
						sampleRate = 44100;
						bRes = EncodeWaveFile(ph, maxSeconds, filename, out numChannels, out sampleRate);
						ph.Channels = numChannels;
						ph.SampleRate = sampleRate;
					}
					// add the file
					if (bRes)
						// add the attachment
						fileClips.Add(ph.ID, ph);
					// add a playholder to the list if it's a new file
					bool bFoundEntry = false;
					foreach (PlaylistHolder pTmp in clips)
					{
						if (pTmp.ID == ph.ID) { bFoundEntry = true;  break; }
					}
					if (!bFoundEntry)
					{
						clips.Add(ph);
						// A file that did not encode has no temp file to analyse.
						if (bRes && !ph.Offline)
						{
							VoiceAgain.NoiseReducer wg = new VoiceAgain.NoiseReducer(ph);
							wg.Analyse(true, -1f);
						}
					}
					overdubs.Add(ph);
				}
			}
			else
				bRes = true;

			return bRes;
		}
		private bool EncodeCDPlaylistHolder(PlaylistHolder ph, double maxSeconds, string filename)
		{
			bool retVal = false;
			long numBytesToIgnore = long.MaxValue;
			if (maxSeconds > 0)
				numBytesToIgnore = (long)(ph.BytesPerSecond * maxSeconds);
			// numBytesToIgnore is the byte cap for the rip. long.MaxValue means the whole track.
			byte[] pcmBytes = CDPlaylistHolderData(ph.CDDrive, numBytesToIgnore, ph.CDTrackIndex);
			if (pcmBytes != null)
			{
				// stream out the result
				bool bpcm = pcmFormat.InitFormat(ph.BitDepth, ph.Channels, ph.SampleRate);
				using (FileStream fsOut = new FileStream(filename, FileMode.Create, FileAccess.Write))
				{
					fsOut.Write(pcmBytes, 0, pcmBytes.Length);
					fsOut.Flush();
					fsOut.Close();
					// done, woo hoo!
					retVal = true;
				}
				// get rid of our buffer stuff
				pcmFormat.ShutDown();
			}
			return retVal;
		}
		private byte[] CDPlaylistHolderData(char driveLetter, long numBytesAllowed, int trackIndex)
		{
			byte[] retVal = null;
			uint numBytes = 0;
			CDInfoDisc cdi = new CDInfoDisc();
			if (cdi.InitCD(driveLetter))
			{
				if (cdi.ReadTOC())
				{
					cdi.ExtendedInfo();
					bool bdev = cdi.IsOpen();
					bool bmed = cdi.MediaPresent();
					if (cdi.InitTrackInfo(trackIndex))
					{
						// figure out how many bytes to rip out of this track
						numBytes = (uint)Math.Min(cdi.TrackNumLegacySamples(trackIndex), numBytesAllowed);
						retVal = new byte[numBytes];
						int bsund = cdi.ReadTrack(trackIndex, retVal, ref numBytes, new ProgressDelegate(this.OnCDReadProgress));
					}
				}
			}
			return retVal;
		}
		// function is called when the CD is being read
		private void OnCDReadProgress(object sender, ProgressEventArgs e)
		{
			long bytesTotal = e.TotalSize;
			long bytesRead = e.CompletedSize;
			// Setting Cancel here lets AbortSave stop a CD read.
			if (m_bStopEncode)
				e.Cancel = true;
			int PCent = (int)(bytesRead * 100 / bytesTotal);
			if (lastPCent != PCent)
			{
				lastPCent = PCent;
				VoiceAgain.UpdateDispatcher.Instance.RaiseLoadProgressChanged(PCent, string.Empty);
			}
		}
		// set the main loaded piece of audio in the multi-track
		public bool LoadPlayFile(PlaylistHolder ph)
		{
			bool res = false;
			if (ph == null)
			{
				mainAccompaniment = null;
				res = true;
			}
			else
			{
				// Only clips that are registered in fileClips can become the main accompaniment.
				if (fileClips.ContainsKey(ph.ID))
				{
					mainAccompaniment = ph;
					res = true;
				}
			}
			return res;
		}
		// remove a file from the list
		public void RemovePlayFile(PlaylistHolder ph)
		{
			foreach (PlaylistHolder hold in overdubs)
			{
				if (hold.ID == ph.ID)
				{
					bool bRes = overdubs.Remove(hold);
					break;
				}
			}
		}
		// get the total length of an audio track as a timespan
		private TimeSpan GetTimeSpanOfAudio(PlaylistHolder ph)
		{
			TimeSpan tmRes = TimeSpan.Zero;
			tmRes = FetchTimeSpan(ph);
			return tmRes;
		}
		// get a TimeSpan representation of an audio file from a clip
		public TimeSpan FetchTimeSpan(PlaylistHolder ph)
		{
			TimeSpan tmRet = TimeSpan.Zero;
			if (fileClips.ContainsKey(ph.ID))
			{
				PlaylistHolder phTmp = fileClips[ph.ID];
				string filename = Path.Combine(A.ConfigSettings.Instance.TempFolder, phTmp.TempFile);
				if (File.Exists(filename))
				{
					FileInfo fiInfo = new FileInfo(filename);
					long flen = fiInfo.Length;
					// calculate frames
					double samples = (double)flen / (phTmp.BitDepth / 8) / phTmp.Channels / phTmp.SampleRate;
					double msTotal = samples * 1000;
					tmRet = TimeSpan.FromMilliseconds(msTotal);
				}
			}
			return tmRet;
		}
		#endregion
		#region --Zoom/Viewing factors--
		private void ResetHandler()
		{
			ClearAllWaveCaches();
		}
		// clear the cached waveform data of both channels
		public void ClearAllWaveCaches()
		{
			lock (waveCaches[0]) waveCaches[0].Clear();
			lock (waveCaches[1]) waveCaches[1].Clear();
		}
		#endregion
		#region --Cached wave data--
		// cache an entire chunk
		private void CacheNextWaveData(PlaylistHolder ph, int waveform, int framesPerDisplayUnit, int startFrame, int len)
		{
			// stop whatever is currently running for that waveform number
			// Each thread is handed its own copy of the request when it starts, so a later call
			// cannot change what an earlier thread sees.
			if (spawned[waveform] != null)
			{
				if (spawned[waveform].IsAlive)
				{
					// The previous thread for this channel gets up to 250 ms before its stream is
					// closed.
					bool bRes = spawned[waveform].Join(250);
					spawned[waveform] = null;
					if (sstreams[waveform] != null)
					{
						sstreams[waveform].Close();
						sstreams[waveform] = null;
					}
				}
			}

			// spawn the thread
			ParameterizedThreadStart pts = new ParameterizedThreadStart(this.CacheEntireWaveCallback);
			spawned[waveform] = new Thread(pts);
			spawned[waveform].Start(new object[] { ph, waveform, framesPerDisplayUnit, startFrame, len });
		}
		// Start Request Callback 
		private void CacheEntireWaveCallback(object threadnum)
		{
			Dictionary<int, VoiceAgain.ValueRange> res = null;
			object[] args = (object[])threadnum;
			int ptnum = (int)args[1];
			try
			{
				res = DoCacheEntireWaveCallback((PlaylistHolder)args[0], ptnum, (int)args[2], (int)args[3], (int)args[4]);
				// The view reads its own copy, while this cache may still be filled or cleared.
				lock (res) res = new Dictionary<int, VoiceAgain.ValueRange>(res);
			}
			catch
			{
			}
			VoiceAgain.UpdateDispatcher.Instance.RaisePeaksReady(res, ptnum);
		}
		// Wave Form Snapshotter
		private Dictionary<int, VoiceAgain.ValueRange> DoCacheEntireWaveCallback(PlaylistHolder ph, int waveform, int framesPerDisplayUnit, 
																		int startFrame, int len)
		{
			bool bFind = false;
			PlaylistHolder phTmp = ph;
			string filename = Path.Combine(A.ConfigSettings.Instance.TempFolder, phTmp.TempFile);

			// does the file exist?
			if (fileClips.ContainsKey(ph.ID))
			{
				phTmp = fileClips[ph.ID];
				if (File.Exists(filename))
				{
					bFind = true;
				}
				else
				{
					bool brem = fileClips.Remove(ph.ID);
				}
			}

			if (bFind && phTmp != null)
			{
				if (fileClips.ContainsKey(phTmp.ID))
				{
					phTmp = fileClips[phTmp.ID];
					if (File.Exists(filename))
					{
						CacheWaveCallBack(phTmp, waveform, framesPerDisplayUnit,
											startFrame, len);
					}
				}
			}
			return waveCaches[waveform];
		}
		// Given a track-playlistholder, a playlist length, a desired RESOLUTION, the length of the desired dictionary to cache 
		// -add each of the (samples per channels) to the dictionary...
		// -each item will need an Instance Number, The (Sample Point) of the sample
		// -the Sample's Max and Min values
		private unsafe void CacheWaveCallBack(PlaylistHolder ph, int waveform, int framesPerDisplayUnit,
												int startFrame, int len)
		{
			m_bStopEncode = false;
			bool bNeedToDo = false;

			// The file read is skipped when every index from startFrame to len-1 is already
			// cached.
			for (int i = startFrame; i < len; i++)
			{
				// optimization, if all of the frames are already calculated, make note of that and skip the entire thing
				if (waveCaches[waveform].ContainsKey(i) == false)
				{
					{ bNeedToDo = true; break; }
				}
			}

			// there are values missing from the cache, refresh the waveform data, once
			if (bNeedToDo)
			{
				// get the file
				string filename = Path.Combine(A.ConfigSettings.Instance.TempFolder, ph.TempFile);
				FileInfo fiInfo = new FileInfo(filename);
				long flen = fiInfo.Length;
				
				// This is bytes per frame: 16-bit stereo gives 4.
				int bytesPerSample = ph.BitDepth / 8 * ph.Channels;
				long totalFrames = flen / bytesPerSample;

				int framesPerCache = (int)totalFrames / framesPerDisplayUnit;
				// The read buffer is twice the size of one display slice.
				int bytesPerCache = framesPerCache * bytesPerSample * 2;
				byte[] data = new byte[bytesPerCache];
				// synch
				sstreams[waveform] = new FileStream(filename, FileMode.Open, FileAccess.Read);
				if (sstreams != null)
				{
					int channel = 1;				// this 1 represents a mask used to access data as (short *) or (int *)
					int bytesPerChannel = 2;
					int skipBytes = 0;
					// is this file supposed to be stereo, but it's a mono file
					// this is important since sample sizes might be changing in the middle of the op
					if (ph.Channels == 2)
					{
						channel = 2;
						bytesPerChannel = 4;
						skipBytes = waveform;
					}
					// at what file position we want to 'start'
					float atIdx = (float)startFrame / (float)framesPerDisplayUnit;
					if (atIdx > 1) atIdx = 1;
					int fpos = (int)(flen * atIdx);
					if (fpos % bytesPerSample != 0) { fpos -= (fpos % bytesPerSample); }
					// last end in the file
					int lastFilePos = fpos;

					for (int i = startFrame; i < len && !m_bStopEncode; i++)
					{
						// get the file slice index
						atIdx = (float)(i + 1) / (float)framesPerDisplayUnit;
						if (atIdx > 1) atIdx = 1;
						int readHere = (int)(flen * atIdx);
						// The slice end is rounded up to a frame boundary, so each slice covers
						// whole frames.
						if (readHere % bytesPerSample != 0) { readHere += (bytesPerSample - (readHere % bytesPerSample)); }

						if (!waveCaches[waveform].ContainsKey(i))
						{
							// file needs to jump to the right spot
							if (sstreams[waveform].Position != lastFilePos)
							{
								sstreams[waveform].Position = lastFilePos;
							}
							int len2read = readHere - lastFilePos;
							int lenread = sstreams[waveform].Read(data, 0, len2read);
							lastFilePos += lenread;
							float rchMax = 0;
							float lchMin = 0;
							bool bHasRchMax = false;
							bool bHasLchMin = false;
							// iterAvg thins the scan to about 1000 points per slice. For example,
							// 44,100 frames gives a step of 44.
							int tFramesRead = lenread / bytesPerChannel;
							int iterAvg = Math.Max(1, tFramesRead / 1000);

							// work data within a frame
							fixed (byte *ptr = data)
							{
								short *spt = (short *)ptr;
								// In stereo, waveform 0 or 1 offsets one short to select that
								// channel.
								spt += skipBytes;		// use the channel-offset

								for (int j = 0; j < tFramesRead; j += iterAvg)
								{
									float rVal = ((float)*spt) / 32768;		// get the right val, no pull on the ptr
									if (rVal > rchMax)
									{
										rchMax = rVal;
										bHasRchMax = true;
									}
									if (rVal < lchMin)
									{
										lchMin = rVal;
										bHasLchMin = true;
									}

									spt += channel * iterAvg;		// move the ptr over by the appropriate increment
								}
							}

							// make the val and store it
							VoiceAgain.ValueRange wv = new VoiceAgain.ValueRange();
							// If only one sign was seen, both max and min take that value. If none
							// was seen, both keep their defaults.
							if (bHasRchMax)
								wv.MaxVal = rchMax;
							else if (bHasLchMin)
								wv.MaxVal = lchMin;
							// what is the min val
							if (bHasLchMin)
								wv.MinVal = lchMin;
							else if (bHasRchMax)
								wv.MinVal = rchMax;

							wv.Index = i;
							lock (waveCaches[waveform])
								if (!waveCaches[waveform].ContainsKey(i))
									waveCaches[waveform].Add(i, wv);
						}
						else
						{
							// Cached slices still advance lastFilePos, so the next uncached slice
							// seeks to the right spot.
							lastFilePos = readHere;
						}
					}
					sstreams[waveform].Close();
					sstreams[waveform] = null;
				}
			}
		}
		#endregion
	}
}
