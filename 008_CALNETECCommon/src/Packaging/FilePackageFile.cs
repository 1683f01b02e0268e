using System;
using System.IO;
using CALNETEC.Common.Zip.Checksums;

namespace CALNETEC.Common.Packaging
{
	/// <summary>
	/// Eine Datei in einem <see cref="FilePackage"/>: Name (Alias), eigene Settings, Inhalt und
	/// dessen CRC32, mit der geschriebene Dateien geprüft werden.
	/// </summary>
	[Serializable]
	public class FilePackageFile
	{
		private string _name;
		private HashtableEx<string, object> _settings = new HashtableEx<string, object>();
		private byte[] _data;
		private long _crc;

		internal FilePackageFile(string yName, byte[] yData, long yCrc)
		{
			_name = yName;
			_data = yData;
			_crc = yCrc;
		}

		internal FilePackageFile(string yName, byte[] yData) : this(yName, yData, ComputeCrc(yData))
		{
		}

		public string Name
		{
			get { return _name; }
		}

		public HashtableEx<string, object> Settings
		{
			get { return _settings; }
		}

		internal byte[] Data
		{
			get { return _data; }
		}

		internal long Crc
		{
			get { return _crc; }
		}

		internal static long ComputeCrc(byte[] yData)
		{
			Crc32 crc = new Crc32();
			crc.Update(yData);
			return crc.Value;
		}

		/// <summary>
		/// Ein Stream über den Inhalt (nur lesen). yCloseStream wird true: der Aufrufer schließt ihn.
		/// </summary>
		public Stream GetStream(ref bool yCloseStream)
		{
			yCloseStream = true;
			return new MemoryStream(_data, false);
		}

		/// <summary>
		/// Schreibt den Inhalt in die Datei (eine vorhandene wird überschrieben). Mit yCheckCRC wird
		/// die geschriebene Datei wieder gelesen und nur bei übereinstimmender CRC32 true geliefert.
		/// </summary>
		public bool WriteToFile(string yFilePath, bool yCheckCRC)
		{
			File.WriteAllBytes(yFilePath, _data);
			if (!yCheckCRC)
				return true;
			return ComputeCrc(File.ReadAllBytes(yFilePath)) == _crc;
		}

		public override string ToString()
		{
			return _name;
		}
	}
}
