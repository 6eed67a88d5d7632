/*
 * Wraps System.Version so XmlSerializer writes it as element text under the name Version: the
 * Version property is ignored, and Value converts it to and from a string. An empty or unparsable
 * string leaves Version null, which Value writes back as an empty string.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace TORLANOR.ThermaDataStudio
{
	/// <For the moment this is lifted pretty verbatim from the standard Version class!>
	[Serializable()]
	[XmlType("Version")]
	public class VersionXml
	{
		public VersionXml()
		{
			Version = null;
		}

		public VersionXml(Version Version)
		{
			this.Version = Version;
		}

		[XmlIgnore()]
		public Version Version
		{
			get;
			set;
		}

		[XmlText()]
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public string Value
		{
			get
			{
				if (Version == null)
				{
					return string.Empty;
				}

				return Version.ToString();
			}
			set
			{
				Version Version;
				System.Version.TryParse(value, out Version);
				this.Version = Version;
			}
		}

		public static implicit operator Version(VersionXml VersionXml)
		{
			return VersionXml.Version;
		}
		public static implicit operator VersionXml(Version Version)
		{
			return new VersionXml(Version);
		}

		public override string ToString()
		{
			return this.Value;
		}

	}
}
