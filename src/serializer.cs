using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

namespace android_activate
{
	/// <summary>
	/// Saves dataStore.devStorage as one line of XML in storage.txt and loads it back. writeData
	/// appends, so each save adds a line and the last line is the newest.
	/// </summary>
	public class serializer
	{
		const string fileName = "storage.txt";
		XmlSerializer xs = new XmlSerializer(typeof(storage));

		public void saveStorage()
		{
			StringWriter sw = new StringWriter();
			using (XmlWriter xw = XmlWriter.Create(sw, new XmlWriterSettings { OmitXmlDeclaration = true, NewLineHandling = NewLineHandling.Entitize }))
			{
				xs.Serialize(xw, dataStore.devStorage);
			}
			dataStore.writeData(sw.ToString(), fileName);
		}

		public void loadStorage()
		{
			string last = dataStore.readData(fileName).Split('\n').Select(l => l.Trim()).Last(l => l != "");
			dataStore.devStorage = (storage)xs.Deserialize(new StringReader(last));
		}
	}
}
