/*
 * Generates C# source for a data class deriving from GameData, built from a table's name and its
 * name and type rows, and writes it to a .cs file.
 */
using UnityEngine;
using System.IO;

namespace EvriDor.Tools
{
    /// <summary>
    /// 根据 csv表格 自动创建对对应属性的 Data类
    /// </summary>
    public class DataClassCreator
    {
        public DataClassCreator()
        {

        }

        public static void CreateClass(string folderPath, string csvFileName, string[] varNames, string[] varTypes)
        {
            ScriptBuilder builder = new ScriptBuilder();
            builder.WriteLine("public class " + csvFileName + " : GameData", false);
            builder.WriteCurlyBrackets();
            builder.Indent++;

            for (int i = 0; i < varNames.Length; i++)
            {
                // Columns typed NOTVAR get no property; varTypes must be at least as long as
                // varNames.
                if (varTypes[i] == "NOTVAR")
                    continue;
                else
                    builder.WriteLine("public " + varTypes[i] + " " + varNames[i] + " { get; set; }", false);
            }

            var classScript = builder.ToString();

            // Path parts are joined with no separator, so folderPath "Data/" and csvFileName
            // "Item" write Data/Item.cs.
            File.WriteAllText(folderPath + csvFileName + ".cs", classScript);
        }
    }
}
