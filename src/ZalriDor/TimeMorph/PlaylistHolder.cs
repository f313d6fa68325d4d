/*
 * Holds one playlist entry for an audio file: its text details, file location, format values,
 * processing settings and several stored numeric envelopes and arrays. The path constructor fills
 * starting values for a new file. Save appends one element with a child per field under a given
 * parent, and Load reads the same fields back. For each field, Save and Load pass the same NV call
 * argument, so the two must change together when a field is added. Both Save and Load leave
 * ProjectSaved true. Clone builds a second holder whose lists and arrays are new containers filled
 * with the same values.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

namespace ZalriDor.TimeMorph
{
    [Serializable]
    public class PlaylistHolder
    {
        public const string TheHolder = "PlaylistItem";
        private const string IDHolder = "ID";
        private const string nameHolder = "Name";
        private const string detailsHolder = "Details";
        private const string writerHolder = "Writer";
        private const string notesHolder = "Notes";
        private const string copyrightHolder = "Copyright";
        private const string filenameHolder = "Filename";
        private const string filepathHolder = "Filepath";
        private const string tempFilepathHolder = "TempFilepath";
        private const string isCDTrackHolder = "IsCDTrack";
        private const string cDTrackIndexHolder = "CDTrackIndex";
        private const string cDDriveHolder = "CDDrive";
        private const string channelsHolder = "Channels";
        private const string sampleRateHolder = "SampleRate";
        private const string bitDepthHolder = "BitDepth";
        private const string noiseReductionHolder = "NoiseReduction";
        private const string noiseReductionStrengthHolder = "NoiseReductionStrength";
        private const string audioVolumeHolder = "AudioVolume";
        private const string preNRVolumeHolder = "PreNRVolume";
        private const string timeShiftHolder = "TimeShift";
        private const string smartTimeHolder = "SmartTime";
        private const string smartTimeStrengthHolder = "SmartTimeStrength";
        private const string pitchShiftHolder = "PitchShift";
        private const string formantCorrectionHolder = "FormantCorrection";
        private const string annotationsListHolder = "AnnotationsList";
        private const string rmsEnvelopeListHolder = "RMSEnvelopeList";
        private const string rmsItemHolder = "RMSItem";
        private const string aveRMSHolder = "AveRMS";
        private const string dbEnvelopeListHolder = "DBEnvelopeList";
        private const string dbItemHolder = "DBItem";
        private const string aveDBHolder = "AveDB";
        private const string tdEnvelopeListHolder = "TDEnvelopeList";
        private const string tdItemHolder = "TDItem";
        private const string meanListHolder = "MeanList";
        private const string meanItemHolder = "MeanItem";
        private const string standardDeviationListHolder = "StandardDeviationList";
        private const string standardDeviationItemHolder = "StandardDeviationItem";
        private const string projectSavedHolder = "ProjectSaved";

        /// <summary>
        /// These back plain get/set properties and are stored beside the envelopes, not computed
        /// from them anywhere in this class; Save and Load carry them as separate elements.
        /// </summary>
        private double _aveRMS;
        private double _aveDB;
        /// <summary>
        /// The envelope lists have only getters, so after construction each holder keeps the same
        /// list objects. Load and Clone fill them in place with Clear, Add and AddRange, and a
        /// caller holding a list reference sees those changes.
        /// </summary>
        private List<ZalriDor.TimeMorph.Trackview.AnnotationItem> _markers = new List<ZalriDor.TimeMorph.Trackview.AnnotationItem>();
        private List<double> _rmsEnvelope = new List<double>();
        private List<double> _dbEnvelope = new List<double>();
        private List<float> _tdEnvelope = new List<float>();
        /// <summary>
        /// Mean and StandardDeviation are always 2048 long. Save writes all 2048 values, Load fills
        /// at most 2048, and Clone copies exactly that length into the copy's own arrays.
        /// </summary>
        private double[] _mean = new double[2048];
        private double[] _standardDeviation = new double[2048];

        /// <summary>
        /// Leaves strings null and numbers, flags and ID at their defaults, while the field
        /// initializers still supply empty lists and zeroed arrays; Clone relies on this to get
        /// containers of its own.
        /// </summary>
        public PlaylistHolder()
        {
        }

        /// <summary>
        /// Create new PlaylistHolder from filepath
        /// </summary>
        /// <param name="filepath"></param>
        public PlaylistHolder(string filepath)
        {
            // Sets up a new entry for the file at filepath with fresh collections and a new random
            // ID, and fills format and processing fields with starting values.
            _markers = new List<ZalriDor.TimeMorph.Trackview.AnnotationItem>();
            _rmsEnvelope = new List<double>();
            _dbEnvelope = new List<double>();
            _tdEnvelope = new List<float>();
            _mean = new double[2048];
            _standardDeviation = new double[2048];
            // The random Guid is written by Save and restored by Load, so an entry keeps its ID
            // across saving and reopening.
            ID = Guid.NewGuid();
            Filepath = filepath;
            // TempFile takes whatever this call returns; the audio file's own path stays unchanged
            // in Filepath.
            TempFile = A.ConfigSettings.Instance.GetTempFileName();
            // FileInfo only parses the path text here, so the file need not exist for Name and
            // Filename to be set. A null path makes FileInfo throw after Filepath has already been
            // assigned.
            FileInfo fileInfo = new FileInfo(filepath);
            string ext = fileInfo.Extension;
            // Only the trailing extension is cut. For example, "a.mp3.mp3" becomes "a.mp3".
            Name = ext.Length == 0 ? fileInfo.Name : fileInfo.Name.Substring(0, fileInfo.Name.Length - ext.Length);
            Filename = fileInfo.Name;
            // IsCDTrack false with index -1 and drive '\0' marks a plain file entry; Save writes
            // the '\0' drive as empty text and Load turns empty text back into '\0'.
            IsCDTrack = false;
            CDTrackIndex = -1;
            CDDrive = '\0';
            // With 2 channels, 44100 Hz and 16 bits, BytesPerSecond comes to 44100 * 2 * 2 =
            // 176400.
            Channels = 2;
            SampleRate = 44100;
            BitDepth = 16;
            NoiseReduction = false;
            NoiseReductionStrength = 0;
            // PreNRVolume is not set here and keeps its default false, unlike the other settings.
            AudioVolume = 100;
            TimeShift = 1f;
            PitchShift = 1f;
            FormantCorrection = false;
            SmartTime = false;
            SmartTimeStrength = 0.2f;
            // A new entry starts unsaved; Save and Load both set this to true.
            ProjectSaved = false;
        }

        /// <summary>
        /// Returns the live list rather than a copy, so what callers add or remove is exactly what
        /// Save writes; Load clears and refills this same list.
        /// </summary>
        public List<ZalriDor.TimeMorph.Trackview.AnnotationItem> Annotations
        {
            get
            {
                return _markers;
            }
        }


        public Guid ID { get; set; }

        public string Name { get; set; }

        public string Details { get; set; }

        public string Writer { get; set; }

        public string Notes { get; set; }

        public string Copyright { get; set; }

        public string Filename { get; set; }

        public string Filepath { get; set; }

        public string TempFile { get; set; }

        public bool IsCDTrack { get; set; }

        public int CDTrackIndex { get; set; }

        public char CDDrive { get; set; }

        public int Channels { get; set; }

        public int SampleRate { get; set; }

        public int BitDepth { get; set; }

        public int BytesPerSecond
        {
            get
            {
                // BitDepth / 8 is integer division, so bytes per sample are truncated: 24 bits
                // gives 3, but 12 bits gives 1. For example, 48000 Hz, 2 channels and 24 bits give
                // 48000 * 2 * 3 = 288000.
                return SampleRate * Channels * (BitDepth / 8);
            }
        }

        public bool NoiseReduction { get; set; }

        public int NoiseReductionStrength { get; set; }

        public int AudioVolume { get; set; }

        public bool PreNRVolume { get; set; }

        public float TimeShift { get; set; }

        public bool SmartTime { get; set; }

        public float SmartTimeStrength { get; set; }

        public float PitchShift { get; set; }

        public bool FormantCorrection { get; set; }

        /// <summary>
        /// Checks the disk on every read. File.Exists returns false for a null, empty or
        /// inaccessible path, so such entries also count as offline, and any exception is
        /// swallowed, leaving the result false.
        /// </summary>
        public bool Offline
        {
            get
            {
                bool isOffline = false;
                try
                {
                    if (!File.Exists(Filepath))
                    {
                        isOffline = true;
                    }
                }
                catch
                {
                }
                return isOffline;
            }
        }

        public List<double> RMSEnvelope
        {
            get
            {
                return _rmsEnvelope;
            }
        }

        public double AveRMS
        {
            get
            {
                return _aveRMS;
            }
            set
            {
                _aveRMS = value;
            }
        }

        public List<double> DBEnvelope
        {
            get
            {
                return _dbEnvelope;
            }
        }

        /// <summary>
        /// Unlike the other two envelopes this one holds float values, and Save and Load write and
        /// parse them as float.
        /// </summary>
        public List<float> TDEnvelope
        {
            get
            {
                return _tdEnvelope;
            }
        }

        public double AveDB
        {
            get
            {
                return _aveDB;
            }
            set
            {
                _aveDB = value;
            }
        }

        /// <summary>
        /// Returns the array itself, so element writes by callers change what Save writes and what
        /// Clone copies.
        /// </summary>
        public double[] Mean
        {
            get
            {
                return _mean;
            }
        }

        public double[] StandardDeviation
        {
            get
            {
                return _standardDeviation;
            }
        }

        public bool ProjectSaved { get; set; }

        /// <summary>
        /// Returns Name, which is null for a holder made by the parameterless constructor until
        /// Load or a caller sets it.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Builds the whole entry element first and attaches it to parent only at the end, so
        /// parent gets no partly built entry if a child step throws. doc must be the document that
        /// owns parent, because an XmlDocument will not take a node created by another document.
        /// </summary>
        public void Save(XmlDocument doc, System.Xml.XmlNode parent)
        {
            // Fractional and strength values are written with the invariant culture, so a machine
            // that uses a comma decimal separator still writes 1.5 as "1.5", and Load parses it
            // back with the same culture.
            CultureInfo culture = CultureInfo.InvariantCulture;
            XmlNode playlistItem = doc.CreateElement(A.TH.NV(16077));
            XmlNode idItem = doc.CreateElement(A.TH.NV(16102));
            // Guid.ToString gives the hyphenated form, which the Guid string constructor in Load
            // accepts.
            idItem.InnerText = ID.ToString();
            playlistItem.AppendChild(idItem);
            XmlNode nameItem = doc.CreateElement(A.TH.NV(2338));
            nameItem.InnerText = Name;
            playlistItem.AppendChild(nameItem);
            XmlNode detailsItem = doc.CreateElement(A.TH.NV(16107));
            detailsItem.InnerText = Details;
            playlistItem.AppendChild(detailsItem);
            XmlNode writerItem = doc.CreateElement(A.TH.NV(16122));
            writerItem.InnerText = Writer;
            playlistItem.AppendChild(writerItem);
            XmlNode notesItem = doc.CreateElement(A.TH.NV(16135));
            notesItem.InnerText = Notes;
            playlistItem.AppendChild(notesItem);
            XmlNode copyrightItem = doc.CreateElement(A.TH.NV(16146));
            copyrightItem.InnerText = Copyright;
            playlistItem.AppendChild(copyrightItem);
            XmlNode filenameItem = doc.CreateElement(A.TH.NV(16165));
            filenameItem.InnerText = Filename;
            playlistItem.AppendChild(filenameItem);
            XmlNode filepathItem = doc.CreateElement(A.TH.NV(16182));
            filepathItem.InnerText = Filepath;
            playlistItem.AppendChild(filepathItem);
            XmlNode tempFilepathItem = doc.CreateElement(A.TH.NV(16199));
            tempFilepathItem.InnerText = TempFile;
            playlistItem.AppendChild(tempFilepathItem);
            XmlNode tempIsCDTrackItem = doc.CreateElement(A.TH.NV(16224));
            // bool.ToString writes "True" or "False", which bool.Parse reads back in Load.
            tempIsCDTrackItem.InnerText = IsCDTrack.ToString();
            playlistItem.AppendChild(tempIsCDTrackItem);
            XmlNode tempCDTrackIndexItem = doc.CreateElement(A.TH.NV(16243));
            tempCDTrackIndexItem.InnerText = CDTrackIndex.ToString();
            playlistItem.AppendChild(tempCDTrackIndexItem);
            XmlNode tempCDDriveItem = doc.CreateElement(A.TH.NV(16268));
            // A file's drive '\0' is not allowed in XML text, so it is written as empty.
            tempCDDriveItem.InnerText = CDDrive == '\0' ? string.Empty : CDDrive.ToString();
            playlistItem.AppendChild(tempCDDriveItem);
            XmlNode tempChannelsItem = doc.CreateElement(A.TH.NV(16283));
            tempChannelsItem.InnerText = Channels.ToString();
            playlistItem.AppendChild(tempChannelsItem);
            XmlNode tempSampleRateItem = doc.CreateElement(A.TH.NV(16300));
            tempSampleRateItem.InnerText = SampleRate.ToString();
            playlistItem.AppendChild(tempSampleRateItem);
            XmlNode tempBitDepthItem = doc.CreateElement(A.TH.NV(16321));
            tempBitDepthItem.InnerText = BitDepth.ToString();
            playlistItem.AppendChild(tempBitDepthItem);
            XmlNode tempNoiseReductionItem = doc.CreateElement(A.TH.NV(16338));
            tempNoiseReductionItem.InnerText = NoiseReduction.ToString();
            playlistItem.AppendChild(tempNoiseReductionItem);
            XmlNode tempNoiseReductionStrengthItem = doc.CreateElement(A.TH.NV(16367));
            tempNoiseReductionStrengthItem.InnerText = NoiseReductionStrength.ToString(culture);
            playlistItem.AppendChild(tempNoiseReductionStrengthItem);
            XmlNode tempAudioVolumeItem = doc.CreateElement(A.TH.NV(16412));
            tempAudioVolumeItem.InnerText = AudioVolume.ToString(culture);
            playlistItem.AppendChild(tempAudioVolumeItem);
            XmlNode tempPreNRVolumeItem = doc.CreateElement(A.TH.NV(16435));
            tempPreNRVolumeItem.InnerText = PreNRVolume.ToString();
            playlistItem.AppendChild(tempPreNRVolumeItem);
            XmlNode tempTimeShiftItem = doc.CreateElement(A.TH.NV(16458));
            tempTimeShiftItem.InnerText = TimeShift.ToString(culture);
            playlistItem.AppendChild(tempTimeShiftItem);
            XmlNode tempSmartTimeItem = doc.CreateElement(A.TH.NV(16477));
            tempSmartTimeItem.InnerText = SmartTime.ToString();
            playlistItem.AppendChild(tempSmartTimeItem);
            XmlNode tempSmartTimeStrengthItem = doc.CreateElement(A.TH.NV(16496));
            tempSmartTimeStrengthItem.InnerText = SmartTimeStrength.ToString(culture);
            playlistItem.AppendChild(tempSmartTimeStrengthItem);
            XmlNode tempPitchShiftItem = doc.CreateElement(A.TH.NV(16531));
            tempPitchShiftItem.InnerText = PitchShift.ToString(culture);
            playlistItem.AppendChild(tempPitchShiftItem);
            XmlNode tempFormantCorrectionItem = doc.CreateElement(A.TH.NV(16552));
            tempFormantCorrectionItem.InnerText = FormantCorrection.ToString();
            playlistItem.AppendChild(tempFormantCorrectionItem);
            XmlNode annotationsItem = doc.CreateElement(A.TH.NV(16587));
            // Each annotation writes its own XML under the annotations element through its WriteXmlNodes
            // method.
            foreach (Trackview.AnnotationItem item in _markers)
            {
                item.WriteXmlNodes(doc, annotationsItem);
            }
            playlistItem.AppendChild(annotationsItem);
            // Each envelope becomes one list element with a child per value, in list order. An
            // empty list still writes its list element, which Load then reads back as an empty
            // list.
            XmlNode rmsEnvelopeItem = doc.CreateElement(A.TH.NV(16618));
            foreach (double item in RMSEnvelope)
            {
                XmlNode rmsItem = doc.CreateElement(A.TH.NV(16649));
                rmsItem.InnerText = item.ToString(culture);
                rmsEnvelopeItem.AppendChild(rmsItem);
            }
            playlistItem.AppendChild(rmsEnvelopeItem);
            XmlNode aveRMSItem = doc.CreateElement(A.TH.NV(16664));
            aveRMSItem.InnerText = AveRMS.ToString(culture);
            playlistItem.AppendChild(aveRMSItem);
            XmlNode dbEnvelopeItem = doc.CreateElement(A.TH.NV(16677));
            foreach (double item in DBEnvelope)
            {
                XmlNode dbItem = doc.CreateElement(A.TH.NV(16706));
                dbItem.InnerText = item.ToString(culture);
                dbEnvelopeItem.AppendChild(dbItem);
            }
            playlistItem.AppendChild(dbEnvelopeItem);
            XmlNode aveDBItem = doc.CreateElement(A.TH.NV(16719));
            aveDBItem.InnerText = AveDB.ToString(culture);
            playlistItem.AppendChild(aveDBItem);
            XmlNode tdEnvelopeItem = doc.CreateElement(A.TH.NV(16730));
            foreach (float item in TDEnvelope)
            {
                XmlNode tdItem = doc.CreateElement(A.TH.NV(16759));
                tdItem.InnerText = item.ToString(culture);
                tdEnvelopeItem.AppendChild(tdItem);
            }
            playlistItem.AppendChild(tdEnvelopeItem);
            // All 2048 Mean values are written, including zeros that were never set, so this list
            // always has 2048 children.
            XmlNode meanListItem = doc.CreateElement(A.TH.NV(16772));
            foreach (double item in Mean)
            {
                XmlNode meanItem = doc.CreateElement(A.TH.NV(16789));
                meanItem.InnerText = item.ToString(culture);
                meanListItem.AppendChild(meanItem);
            }
            playlistItem.AppendChild(meanListItem);
            XmlNode standardDeviationListItem = doc.CreateElement(A.TH.NV(16806));
            foreach (double item in StandardDeviation)
            {
                XmlNode standardDeviationItem = doc.CreateElement(A.TH.NV(16849));
                standardDeviationItem.InnerText = item.ToString(culture);
                standardDeviationListItem.AppendChild(standardDeviationItem);
            }
            playlistItem.AppendChild(standardDeviationListItem);
            // ProjectSaved is set before the append, so it is already true if appending to parent
            // throws.
            ProjectSaved = true;
            parent.AppendChild(playlistItem);
        }

        /// <summary>
        /// Reads each field from node by element name, so the order of child elements does not
        /// matter, but every element must be present. SelectSingleNode returns null for a missing
        /// one, and the InnerText read after it throws. Fields are assigned one at a time, so a
        /// failure midway leaves earlier fields updated and later ones unchanged.
        /// </summary>
        public void Load(XmlNode node, string folder)
        {
            CultureInfo culture = CultureInfo.InvariantCulture;
            // The Guid string constructor throws FormatException if the stored text is not a Guid.
            ID = new Guid(node.SelectSingleNode(A.TH.NV(16102)).InnerText);
            Name = node.SelectSingleNode(A.TH.NV(2338)).InnerText;
            Details = node.SelectSingleNode(A.TH.NV(16107)).InnerText;
            Writer = node.SelectSingleNode(A.TH.NV(16122)).InnerText;
            Notes = node.SelectSingleNode(A.TH.NV(16135)).InnerText;
            Copyright = node.SelectSingleNode(A.TH.NV(16146)).InnerText;
            Filename = node.SelectSingleNode(A.TH.NV(16165)).InnerText;
            Filepath = node.SelectSingleNode(A.TH.NV(16182)).InnerText;
            TempFile = node.SelectSingleNode(A.TH.NV(16199)).InnerText;
            // bool.Parse accepts "True" or "False" in any letter case and throws FormatException
            // on other text.
            IsCDTrack = bool.Parse(node.SelectSingleNode(A.TH.NV(16224)).InnerText);
            // These integers are parsed with the current culture, just as Save wrote them with a
            // plain ToString().
            CDTrackIndex = int.Parse(node.SelectSingleNode(A.TH.NV(16243)).InnerText);
            // char.Parse needs exactly one character; the default drive '\0' is written as empty.
            string drive = node.SelectSingleNode(A.TH.NV(16268)).InnerText;
            CDDrive = drive.Length == 0 ? '\0' : char.Parse(drive);
            Channels = int.Parse(node.SelectSingleNode(A.TH.NV(16283)).InnerText);
            SampleRate = int.Parse(node.SelectSingleNode(A.TH.NV(16300)).InnerText);
            BitDepth = int.Parse(node.SelectSingleNode(A.TH.NV(16321)).InnerText);
            NoiseReduction = bool.Parse(node.SelectSingleNode(A.TH.NV(16338)).InnerText);
            // Strength and volume are read with the invariant culture, matching the culture Save
            // used to write them.
            NoiseReductionStrength = int.Parse(node.SelectSingleNode(A.TH.NV(16367)).InnerText, culture);
            AudioVolume = int.Parse(node.SelectSingleNode(A.TH.NV(16412)).InnerText, culture);
            PreNRVolume = bool.Parse(node.SelectSingleNode(A.TH.NV(16435)).InnerText);
            TimeShift = float.Parse(node.SelectSingleNode(A.TH.NV(16458)).InnerText, culture);
            SmartTime = bool.Parse(node.SelectSingleNode(A.TH.NV(16477)).InnerText);
            SmartTimeStrength = float.Parse(node.SelectSingleNode(A.TH.NV(16496)).InnerText, culture);
            PitchShift = float.Parse(node.SelectSingleNode(A.TH.NV(16531)).InnerText, culture);
            FormantCorrection = bool.Parse(node.SelectSingleNode(A.TH.NV(16552)).InnerText);
            // When the stored path no longer exists, Load looks for the same Filename inside
            // folder. For a stored path D:\old\take.wav, folder C:\proj and Filename take.wav, it
            // uses C:\proj\take.wav if that exists; otherwise the stored path stays and Offline
            // reports true. folder is used only on this branch.
            if (!File.Exists(Filepath))
            {
                string fullFilename = Filename;
                string localPath = Path.Combine(folder, fullFilename);
                if (File.Exists(localPath))
                {
                    Filepath = localPath;
                }
            }
            // Clearing first makes Load replace the annotations instead of adding to the ones a
            // holder already has.
            _markers.Clear();
            XmlNode annotationsItem = node.SelectSingleNode(A.TH.NV(16587));
            // Annotation children are selected by element name, and each one is rebuilt through
            // its ReadXmlNodes.
            XmlNodeList annotationsList = annotationsItem.SelectNodes(A.TH.NV(16892));
            foreach (System.Xml.XmlNode child in annotationsList)
            {
                ZalriDor.TimeMorph.Trackview.AnnotationItem newItem = new ZalriDor.TimeMorph.Trackview.AnnotationItem();
                newItem.ReadXmlNodes(child);
                _markers.Add(newItem);
            }
            // Each envelope is cleared and then refilled in document order. Text that is not a
            // number throws FormatException and leaves the list partly filled.
            RMSEnvelope.Clear();
            XmlNode rmsEnvelopeItem = node.SelectSingleNode(A.TH.NV(16618));
            XmlNodeList rmsList = rmsEnvelopeItem.SelectNodes(A.TH.NV(16649));
            foreach (System.Xml.XmlNode child in rmsList)
            {
                double aveRMSItem = double.Parse(child.InnerText, culture);
                RMSEnvelope.Add(aveRMSItem);
            }
            AveRMS = double.Parse(node.SelectSingleNode(A.TH.NV(16664)).InnerText, culture);
            DBEnvelope.Clear();
            XmlNode dbEnvelopeItem = node.SelectSingleNode(A.TH.NV(16677));
            XmlNodeList dbList = dbEnvelopeItem.SelectNodes(A.TH.NV(16706));
            foreach (System.Xml.XmlNode child in dbList)
            {
                double aveDBItem = double.Parse(child.InnerText, culture);
                DBEnvelope.Add(aveDBItem);
            }
            AveDB = double.Parse(node.SelectSingleNode(A.TH.NV(16719)).InnerText, culture);
            TDEnvelope.Clear();
            XmlNode tdEnvelpeItem = node.SelectSingleNode(A.TH.NV(16730));
            XmlNodeList tdList = tdEnvelpeItem.SelectNodes(A.TH.NV(16759));
            foreach (System.Xml.XmlNode child in tdList)
            {
                float aveTDItem = float.Parse(child.InnerText, culture);
                TDEnvelope.Add(aveTDItem);
            }
            // Array.Clear zeroes all 2048 slots first, so a file with only 100 values leaves slots
            // 100 to 2047 at zero. Values past 2048 still advance i but are never parsed or
            // stored, so bad text there cannot throw.
            Array.Clear(Mean, 0, Mean.Length);
            XmlNode meanListItem = node.SelectSingleNode(A.TH.NV(16772));
            XmlNodeList meanList = meanListItem.SelectNodes(A.TH.NV(16789));
            int i = 0;
            foreach (System.Xml.XmlNode child in meanList)
            {
                if (i < Mean.Length)
                {
                    double meanItem = double.Parse(child.InnerText, culture);
                    Mean[i] = meanItem;
                }
                i++;
            }
            // Fills StandardDeviation with the same bounded, zero-first scheme as Mean, with j as
            // the index.
            Array.Clear(StandardDeviation, 0, StandardDeviation.Length);
            XmlNode standardDeviationListItem = node.SelectSingleNode(A.TH.NV(16806));
            XmlNodeList standardDeviationList = standardDeviationListItem.SelectNodes(A.TH.NV(16849));
            int j = 0;
            foreach (System.Xml.XmlNode child in standardDeviationList)
            {
                if (j < StandardDeviation.Length)
                {
                    double standardDeviationItem = double.Parse(child.InnerText, culture);
                    StandardDeviation[j] = standardDeviationItem;
                }
                j++;
            }
            // A freshly loaded entry counts as saved, the same as after Save.
            ProjectSaved = true;
        }

        /// <summary>
        /// Copies the properties into a holder made by the parameterless constructor, whose field
        /// initializers give it separate lists and 2048-value arrays. AddRange and Array.Copy fill
        /// those containers, so adding to or overwriting a list or array on one holder leaves the
        /// other's container unchanged. The annotation list is new but holds the same entries as
        /// the source.
        /// </summary>
        public PlaylistHolder Clone()
        {
            PlaylistHolder copy = new PlaylistHolder();
            copy.Annotations.AddRange(Annotations);
            copy.AudioVolume = AudioVolume;
            copy.AveDB = AveDB;
            copy.AveRMS = AveRMS;
            copy.BitDepth = BitDepth;
            copy.CDDrive = CDDrive;
            copy.CDTrackIndex = CDTrackIndex;
            copy.Channels = Channels;
            copy.Copyright = Copyright;
            copy.DBEnvelope.AddRange(DBEnvelope);
            copy.Details = Details;
            copy.Filename = Filename;
            copy.Filepath = Filepath;
            copy.FormantCorrection = FormantCorrection;
            copy.IsCDTrack = IsCDTrack;
            // Array.Copy needs the target to be at least Mean.Length long, which holds because
            // both arrays are 2048 long.
            Array.Copy(Mean, copy.Mean, Mean.Length);
            copy.Name = Name;
            copy.NoiseReduction = NoiseReduction;
            copy.NoiseReductionStrength = NoiseReductionStrength;
            copy.Notes = Notes;
            copy.PitchShift = PitchShift;
            copy.PreNRVolume = PreNRVolume;
            copy.RMSEnvelope.AddRange(RMSEnvelope);
            copy.SampleRate = SampleRate;
            copy.SmartTime = SmartTime;
            copy.SmartTimeStrength = SmartTimeStrength;
            Array.Copy(StandardDeviation, copy.StandardDeviation, StandardDeviation.Length);
            copy.TDEnvelope.AddRange(TDEnvelope);
            copy.TempFile = TempFile;
            copy.TimeShift = TimeShift;
            copy.Writer = Writer;
            copy.ProjectSaved = ProjectSaved;
            return copy;
        }
    }
}
