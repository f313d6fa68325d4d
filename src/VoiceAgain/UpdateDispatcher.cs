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
		/// Static readonly initialisation gives one instance per process, created by the type
		/// initialiser before first use, with no locking needed here.
		/// </summary>
		private static readonly UpdateDispatcher instance = new UpdateDispatcher();

		/// <summary>
		/// The private constructor keeps Instance as the only way to reach the dispatcher, so the
		/// GUI and the playback code always share the same event lists.
		/// </summary>
		private UpdateDispatcher() { }

		public static UpdateDispatcher Instance
		{
			get { return instance; }
		}

		private readonly object syncRoot = new object();

		/// <summary>
		/// The lock that the playback code takes while it reads the shared selection.
		/// </summary>
		public object SyncRoot
		{
			get { return syncRoot; }
		}

		// The events that someone may subscribe to
		public event SS ScrollOffsetRequested;
		public event ES ESRaised;
		public event DS DSRaised;
		public event WS WSRaised;
		public event HS HSRaised;
		public event XS XSRaised;
		public event US USRaised;
		public event AS ASRaised;
		public event GS GSRaised;
		public event BS BSRaised;
		public event CS CSRaised;
		public event JS JSRaised;
		public event LS LSRaised;
		public event RS RSRaised;
		public event TS TSRaised;
		public event NE NERaised;
		public event VE VERaised;
		public event YE YERaised;
		public event ZE ZERaised;
		public event IE IERaised;
		public event KE KERaised;
		public event FE FERaised;
		public event OE OERaised;
		public event ME MERaised;
		public event QE QERaised;
		public event SE SERaised;
		public event EE EERaised;
		public event DE DERaised;
		public event WE WERaised;
		public event HE HERaised;
		public event XE XERaised;
		public event UE UERaised;
		public event AE AERaised;
		public event GE GERaised;
		public event BE BERaised;
		public event PE PERaised;
		public event JE JERaised;
		public event CE CERaised;
		public event LE LERaised;
		public event RE RERaised;
		public event TE TERaised;
		public event ND NDRaised;
		public event VD VDRaised;
		public event YD YDRaised;
		public event ZD ZDRaised;
		public event KD KDRaised;
		public event FD FDRaised;
		public event PS PSRaised;
		public event OD ODRaised;
		public event MD MDRaised;
		public event QD QDRaised;
		public event SD SDRaised;
		public event ED EDRaised;
		public event DD DDRaised;
		public event WD WDRaised;
		public event HD HDRaised;
		public event XD XDRaised;

		/// <summary>
		/// With several subscribers, every handler runs but only the value from the last one added
		/// is returned. With no subscriber, the result is 0, the offset of an unscrolled view.
		/// </summary>
		public int GetScrollOffset()
		{
			int scrollOffset = 0;

			if (this.ScrollOffsetRequested != null)
				scrollOffset = this.ScrollOffsetRequested();

			return scrollOffset;
		}

		/// <summary>
		/// Each Raise method with no return value does nothing when no one has subscribed, so the
		/// playback code can run before the GUI attaches.
		/// </summary>
		public void RaiseES()
		{
			if (this.ESRaised != null)
				this.ESRaised();
		}

		public void RaiseDS(TimeSpan time)
		{
			if (this.DSRaised != null)
				this.DSRaised(time);
		}

		public void RaiseWS()
		{
			if (this.WSRaised != null)
				this.WSRaised();
		}

		public void RaiseHS()
		{
			if (this.HSRaised != null)
				this.HSRaised();
		}

		public void RaiseXS(PlaylistHolder playlist, int value1, int value2, int value3, int value4)
		{
			if (this.XSRaised != null)
				this.XSRaised(playlist, value1, value2, value3, value4);
		}

		public void RaiseUS( Dictionary<int, ValueRange> items, int value)
		{
			if (this.USRaised != null)
				this.USRaised(items, value);
		}

		/// <summary>
		/// Returns TimeSpan.Zero when no one has subscribed. With several subscribers, only the
		/// last handler's result is kept.
		/// </summary>
		public TimeSpan RaiseAS(PlaylistHolder playlist)
		{
			TimeSpan result = TimeSpan.Zero;

			if (this.ASRaised != null)
				result = this.ASRaised(playlist);

			return result;
		}

		/// <summary>
		/// Returns null when no one has subscribed, so callers must check the playlist before using
		/// it.
		/// </summary>
		public PlaylistHolder RaiseGS()
		{
			PlaylistHolder result = null;

			if (this.GSRaised != null)
				result = this.GSRaised();

			return result;
		}

		public void RaiseBS(bool flag)
		{
			if (this.BSRaised != null)
				this.BSRaised(flag);
		}

		public void RaisePS(IntPtr handle, int value1, bool flag, int value2, int value3, int value4)
		{
			if (this.PSRaised != null)
				this.PSRaised(handle, value1, flag, value2, value3, value4);
		}

		public void RaiseJS()
		{
			if (this.JSRaised != null)
				this.JSRaised();
		}

		public void RaiseCS()
		{
			if (this.CSRaised != null)
				this.CSRaised();
		}

		/// <summary>
		/// Returns TimeSpan.Zero when no one has subscribed. That cannot be told apart from a
		/// handler that really answers zero.
		/// </summary>
		public TimeSpan RaiseLS()
		{
			TimeSpan result = TimeSpan.Zero;

			if (this.LSRaised != null)
				result = this.LSRaised();

			return result;
		}

		/// <summary>
		/// Returns 0 when no one has subscribed, whatever value is passed in.
		/// </summary>
		public int RaiseRS(int value)
		{
			int result = 0;

			if (this.RSRaised != null)
				result = this.RSRaised(value);

			return result;
		}

		public void RaiseTS(object item, bool flag)
		{
			if (this.TSRaised != null)
				this.TSRaised(item, flag);
		}

		public void RaiseNE()
		{
			if (this.NERaised != null)
				this.NERaised();
		}

		public void RaiseVE()
		{
			if (this.VERaised != null)
				this.VERaised();
		}

		public void RaiseYE(int value, string text)
		{
			if (this.YERaised != null)
				this.YERaised(value, text);
		}

		public void RaiseZE(PlaylistHolder playlist)
		{
			if (this.ZERaised != null)
				this.ZERaised(playlist);
		}

		/// <summary>
		/// Returns false when no one has subscribed, so an unanswered query reads as a negative
		/// answer.
		/// </summary>
		public bool RaiseIE(TimeSpan start, TimeSpan end)
		{
			bool result = false;

			if (this.IERaised != null)
				result = this.IERaised(start, end);

			return result;
		}

		/// <summary>
		/// Returns false when no one has subscribed, the same default as RaiseIE.
		/// </summary>
		public bool RaiseKE( TimeSpan time)
		{
			bool result = false;

			if (this.KERaised != null)
				result = this.KERaised(time);

			return result;
		}

		/// <summary>
		/// Returns null when no one has subscribed. Callers must treat null as "no annotation".
		/// </summary>
		public AnnotationItem RaiseFE()
		{
			AnnotationItem result = null;

			if (this.FERaised != null)
				result = this.FERaised();

			return result;
		}

		/// <summary>
		/// Returns null when no one has subscribed, or when the handler itself returns null.
		/// </summary>
		public AnnotationItem RaiseOE(TimeSpan time)
		{
			AnnotationItem result = null;

			if (this.OERaised != null)
				result = this.OERaised(time);

			return result;
		}

		/// <summary>
		/// Returns null when no one has subscribed. With several subscribers, only the last
		/// handler's result is kept.
		/// </summary>
		public AnnotationItem RaiseME(TimeSpan time)
		{
			AnnotationItem result = null;

			if (this.MERaised != null)
				result = this.MERaised(time);

			return result;
		}

		/// <summary>
		/// Returns false when no one has subscribed.
		/// </summary>
		public bool RaiseQE()
		{
			bool result = false;

			if (this.QERaised != null)
				result = this.QERaised();

			return result;
		}

		public void RaiseSE()
		{
			if (this.SERaised != null)
				this.SERaised();
		}

		public void RaiseEE()
		{
			if (this.EERaised != null)
				this.EERaised();
		}

		/// <summary>
		/// Returns false when no one has subscribed.
		/// </summary>
		public bool RaiseDE()
		{
			bool result = false;

			if (this.DERaised != null)
				result = this.DERaised();

			return result;
		}

		/// <summary>
		/// Returns false when no one has subscribed. With several subscribers, only the last
		/// handler's result is kept.
		/// </summary>
		public bool RaiseWE()
		{
			bool result = false;

			if (this.WERaised != null)
				result = this.WERaised();

			return result;
		}

		public void RaiseHE( TimeSpan time)
		{
			if (this.HERaised != null)
				this.HERaised(time);
		}

		public void RaiseXE()
		{
			if (this.XERaised != null)
				this.XERaised();
		}

		public void RaiseUE()
		{
			if (this.UERaised != null)
				this.UERaised();
		}

		public void RaiseAE()
		{
			if (this.AERaised != null)
				this.AERaised();
		}

		public void RaiseGE()
		{
			if (this.GERaised != null)
				this.GERaised();
		}

		public void RaiseBE(bool flag)
		{
			if (this.BERaised != null)
				this.BERaised(flag);
		}

		public void RaisePE(int value)
		{
			if (this.PERaised != null)
				this.PERaised(value);
		}

		public void RaiseJE()
		{
			if (this.JERaised != null)
				this.JERaised();
		}

		public void RaiseCE(int value)
		{
			if (this.CERaised != null)
				this.CERaised(value);
		}

		public void RaiseLE()
		{
			if (this.LERaised != null)
				this.LERaised();
		}

		public void RaiseRE()
		{
			if (this.RERaised != null)
				this.RERaised();
		}

		public void RaiseTE()
		{
			if (this.TERaised != null)
				this.TERaised();
		}

		public void RaiseND()
		{
			if (this.NDRaised != null)
				this.NDRaised();
		}

		public void RaiseVD()
		{
			if (this.VDRaised != null)
				this.VDRaised();
		}

		public void RaiseYD()
		{
			if (this.YDRaised != null)
				this.YDRaised();
		}

		public void RaiseZD()
		{
			if (this.ZDRaised != null)
				this.ZDRaised();
		}

		public void RaiseKD(object item, bool flag)
		{
			if (this.KDRaised != null)
				this.KDRaised(item, flag);
		}

		public void RaiseFD(int value, string text)
		{
			if (this.FDRaised != null)
				this.FDRaised(value, text);
		}

		public void RaiseOD(bool flag)
		{
			if (this.ODRaised != null)
				this.ODRaised(flag);
		}

		public void RaiseMD( ColorSchemeType scheme)
		{
			if (this.MDRaised != null)
				this.MDRaised(scheme);
		}

		public void RaiseQD(bool flag, string text)
		{
			if (this.QDRaised != null)
				this.QDRaised(flag, text);
		}

		public void RaiseSD()
		{
			if (this.SDRaised != null)
				this.SDRaised();
		}

		public void RaiseED(PlaylistHolder playlist)
		{
			if (this.EDRaised != null)
				this.EDRaised(playlist);
		}

		public void RaiseDD()
		{
			if (this.DDRaised != null)
				this.DDRaised();
		}

		public void RaiseWD()
		{
			if (this.WDRaised != null)
				this.WDRaised();
		}

		public void RaiseHD(int value)
		{
			if (this.HDRaised != null)
				this.HDRaised(value);
		}

		public void RaiseXD(bool flag)
		{
			if (this.XDRaised != null)
				this.XDRaised(flag);
		}
	}
}
