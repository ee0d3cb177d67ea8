/*
 * One XML-serializable entry that pairs a name, read from an attribute, with description text.
 */
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

public class CharacterDescription {

	[XmlAttribute("Name")]
	public string Name;

	[XmlElement("Description")]
	public string Description;

	public CharacterDescription() {
	}
}
