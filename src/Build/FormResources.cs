// Build tool: compiles a form's .resx into .resources under Mono. The one serialized object the
// forms hold, an image list's stream, is copied as it is (Mono cannot serialize it again); every
// other value is read through ResXResourceReader.
using System;
using System.Collections;
using System.ComponentModel.Design;
using System.Resources;
using System.Xml;

static class FormResources
{
	private const string Serialized = "application/x-microsoft.net.object.binary.base64";
	private const string ImageListStream = "System.Windows.Forms.ImageListStreamer, System.Windows.Forms, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089";

	static int Main(string[] args)
	{
		XmlDocument resx = new XmlDocument();
		resx.Load(args[0]);
		using (ResourceWriter writer = new ResourceWriter(args[1]))
		{
			foreach (XmlElement data in resx.SelectNodes("/root/data"))
			{
				if (data.GetAttribute("mimetype") == Serialized)
				{
					writer.AddResourceData(data.GetAttribute("name"), ImageListStream, Convert.FromBase64String(data.InnerText.Trim()));
				}
			}
			using (ResXResourceReader reader = new ResXResourceReader(args[0]))
			{
				reader.UseResXDataNodes = true;
				foreach (DictionaryEntry entry in reader)
				{
					XmlElement data = (XmlElement)resx.SelectSingleNode("/root/data[@name='" + entry.Key + "']");
					if (data != null && data.GetAttribute("mimetype") != Serialized)
					{
						writer.AddResource((string)entry.Key, ((ResXDataNode)entry.Value).GetValue((ITypeResolutionService)null));
					}
				}
			}
		}
		return 0;
	}
}
