/*
 * Saves by writing a temp file, moving the current file to an _old copy, moving the temp file into
 * place and deleting the copy. Loading returns an empty XDocument when the file is missing.
 */
using System.IO;
using System.Xml.Linq;
using UnityEngine;


public static class XmlFileHelper
{
    static private string TEMP_SUFFIX = "_temp";
    static private string OLD_SUFFIX = "_old";

    public static void SaveToFile(string filename, XDocument xdoc)
    {
		// The suffixes go after the full name, so "save.xml" gives "save.xml_temp.xml".
		string tempFilename = filename + TEMP_SUFFIX + ".xml";
		string oldFilename = filename + OLD_SUFFIX + ".xml";
		System.IO.File.WriteAllText(tempFilename, xdoc.ToString());
		if (System.IO.File.Exists(oldFilename))
			System.IO.File.Delete(oldFilename);
        if (System.IO.File.Exists(filename))
		    System.IO.File.Move(filename, oldFilename);
		System.IO.File.Move(tempFilename, filename);
		if (System.IO.File.Exists(oldFilename))
			System.IO.File.Delete(oldFilename);
    }

    public static XDocument LoadFromFileIfExists(string filename)
    {
		if (System.IO.File.Exists(filename))
		{
			return XDocument.Load(filename);
		}
		return new XDocument();
    }

}
