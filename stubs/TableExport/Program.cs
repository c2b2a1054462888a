// Stand-in for the Unity editor's table export step (the editor is not rebuilt): reads each
// Assets/GameData/Data/Xml/<Class>.xml with XmlSerializer as the game class <Class>, and writes it
// with protobuf-net to Assets/GameData/Data/ProtobufData/<Class>.bytes, the file ConfigManager loads.
using System;
using System.IO;
using System.Xml.Serialization;

public static class Program
{
    public static int Main(string[] args)
    {
        string root = args.Length > 0 ? args[0] : Directory.GetCurrentDirectory();
        string xmlDir = Path.Combine(root, "Assets/GameData/Data/Xml");
        string binDir = Path.Combine(root, "Assets/GameData/Data/ProtobufData");
        Directory.CreateDirectory(binDir);
        foreach (string xmlPath in Directory.GetFiles(xmlDir, "*.xml"))
        {
            string className = Path.GetFileNameWithoutExtension(xmlPath);
            Type type = typeof(ExcelBase).Assembly.GetType(className);
            if (type == null || !typeof(ExcelBase).IsAssignableFrom(type))
            {
                Console.Error.WriteLine(xmlPath + ": no table class " + className);
                return 1;
            }
            object table;
            using (FileStream xml = File.OpenRead(xmlPath))
            {
                table = new XmlSerializer(type).Deserialize(xml);
            }
            using (FileStream bin = File.Create(Path.Combine(binDir, className + ".bytes")))
            {
                ProtoBuf.Serializer.NonGeneric.Serialize(bin, table);
            }
        }
        return 0;
    }
}
