/*
 * Reads a Unity text asset from Resources and deserializes its XML into a list of name and
 * description entries, which callers search by name.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using UnityEngine;

[XmlRoot("CharacterDescriptionCollection")]
public class CharacterDescriptionContainer {

	[XmlArray("CharacterDescriptions"), XmlArrayItem("CharacterDescription")]
	public List<CharacterDescription> characterDescriptions = new List<CharacterDescription>();

	//Loads the xml from the text asset at the given resources path.
	public static CharacterDescriptionContainer Load(string path) {
		// Resources.Load returns null when no text asset exists at the path, so reading _xml.text
		// would then throw.
		TextAsset _xml = Resources.Load<TextAsset>(path);

		XmlSerializer serializer = new XmlSerializer(typeof(CharacterDescriptionContainer));

		StringReader reader = new StringReader(_xml.text);
		CharacterDescriptionContainer cdContainer = serializer.Deserialize(reader) as CharacterDescriptionContainer;

		reader.Close();

		return cdContainer;
	}
}
