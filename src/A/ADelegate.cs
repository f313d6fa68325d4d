namespace A
{
    using ZalriDor.TimeMorph;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Callback types shared across the program; this file keeps no rule about which ones are
    /// raised or when.
    /// </summary>
    public delegate System.TimeSpan AS(PlaylistHolder holder);
    public delegate void BE(bool enable);
    public delegate void BS(bool playAll);
    public delegate void CE(int increment);
    public delegate void CS();
    public delegate bool DE();
    public delegate void DS(TimeSpan time);
    public delegate void ES();
    /// <summary>
    /// The flag says whether the message reports an error.
    /// </summary>
    public delegate void FS(bool error, string message);
    public delegate void HE(TimeSpan time);
    public delegate void HS();
    public delegate bool IE(TimeSpan time, TimeSpan timeEnd);
    public delegate void JS();
    public delegate bool KE(TimeSpan time);
    public delegate TimeSpan LS();
    public delegate ZalriDor.TimeMorph.Trackview.AnnotationItem ME(TimeSpan time);
    public delegate void NE();
    public delegate void PE(int increment);
    public delegate bool QE();
    public delegate ZalriDor.TimeMorph.Trackview.AnnotationItem OE(TimeSpan time);
    public delegate void RE();
    public delegate void SE();
    public delegate void TE();
    public delegate void UE();
    public delegate void VE();
    public delegate bool WE();
    public delegate void XE();
    /// <summary>
    /// Progress value along with a status message.
    /// </summary>
    public delegate void YE(int progress, string message);
    public delegate void ZE(PlaylistHolder holder);
    public delegate void AE();
    public delegate void GE();
    /// <summary>
    /// Progress for an operation that goes from a source file to a destination file.
    /// </summary>
    public delegate void KS(int progress, string sourceFile, string destinationFile);
    public delegate void QD(bool error, string message);
    public delegate void DD();
    public delegate ZalriDor.TimeMorph.Trackview.AnnotationItem FE();
    public delegate PlaylistHolder GS();
    public delegate void MD(ColorSchemeType type);
    /// <summary>
    /// KD and TS have the same signature but stay separate types and cannot be assigned to each
    /// other.
    /// </summary>
    public delegate void KD(object sender, bool repeatOn);
    public delegate void TS(object sender, bool repeatOn);
    public delegate void ED(PlaylistHolder holder);
    public delegate int SS();
    /// <summary>
    /// Raw buffer pointer and size, along with the bit depth, channel count and sample rate needed
    /// to read the buffer.
    /// </summary>
    public delegate void PS(IntPtr buffer, int buffSize, bool repeat, int bitdepth, int channels, int sampleRate);
    public delegate void US(Dictionary<int, VoiceAgain.ValueRange> data, int channel);
    public delegate void HD(int resampleFactor);
    public delegate void XD(bool isFocused);
    public delegate void OD(bool dirty);
    public delegate void EE();
    public delegate void JE();
    public delegate void LE();
    /// <summary>
    /// Channel and graph range within one playlist holder.
    /// </summary>
    public delegate void XS(PlaylistHolder holder, int channelIndex, int sampleGraphSize, int startGraph, int endGraph);
    public delegate void ND();
    public delegate int RS(int channel);
    public delegate void SD();
    public delegate void VD();
    public delegate void FD(int progress, string task);
    public delegate void WD();
    public delegate void WS();
    public delegate void YD();
    public delegate void ZD();
}
