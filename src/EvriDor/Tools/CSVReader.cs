/*
 * Parses comma-separated table text into a dictionary keyed by each row's first cell, and reads
 * single cells from such a dictionary as a string, int or float. LoadFile also returns the second
 * and third non-empty lines through ref parameters as the variable-name and type rows, which
 * matches the arguments DataClassCreator.CreateClass takes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using EvriDor;


namespace EvriDor.Tools
{
    /// <summary>
    /// 向外部提供了 (1)取得一个表的内容 返回字典
    ///             (2)取得字典中某个值 之后以 什么类型返回 就看方法名
    /// </summary>
    public class CSVReader : WSingleton<CSVReader>
    {
        /// <summary>
        /// Replaced on every LoadFile call, so a dictionary returned earlier stays as it was.
        /// </summary>
        private Dictionary<string, string[]> csvDictionary;
        private CSVReader()
        {
            //変数名, 変数型, データ...
        }


        /// <summary>
        /// 读取指定路径文件
        /// </summary>
        /// <param name="csvFile"></param>
        /// <param name="varNameArray"></param>
        /// <param name="varTypeArray"></param>
        /// <returns></returns>
        public Dictionary<string, string[]> LoadFile(string csvFile, ref string[] varNameArray, ref string[] varTypeArray)
        {
            csvDictionary = new Dictionary<string, string[]>();
            if (csvFile == null || string.IsNullOrEmpty(csvFile))
            {
                Debug.Log("CSV file didn't founded!");
                return null;
            }

            //ファイルを各行ごとに分割
            string[] lineArray = csvFile.Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);
            // Empty lines were removed by the split, so i counts non-empty lines only, and every
            // line, header lines included, is stored under its first cell.
            for (int i = 0; i < lineArray.Length; i++)
            {
                if (lineArray[i] == null)
                {
                    continue;
                }
                //行の内容を「,」ごとに分割
                string[] row = lineArray[i].Split(',');

                //1行目を変数名ストリング配列に代入
                if (i == 1)
                {
                    // Index 1 is the second non-empty line and index 2 the third; the first line
                    // is used as neither.
                    varNameArray = row;
                }
                //2行目を変数型ストリング配列に代入
                else if (i == 2)
                {
                    varTypeArray = row;
                }
                //2行目用済み2行目以上は
                csvDictionary.Add(row[0], row);
            }
            // Dictionary.Add throws ArgumentException on a repeated key, so the first cells must
            // be unique across the whole file, header lines included.
            return csvDictionary;
        }

        public string GetString(Dictionary<string, string[]> dict, string iD, int column)
        {
            return dict[iD][column];
        }

        /// <summary>
        /// Returns -1 when the cell is not an integer: "12" gives 12 and "abc" gives -1. A missing
        /// ID or a column past the row's end throws instead.
        /// </summary>
        public int GetInt(Dictionary<string, string[]> dict, string iD, int column)
        {
            string s = dict[iD][column];
            int i;
            if (int.TryParse(s, out i))
            {
                return i;
            }
            else
            {
                return -1;
            }
        }

        public float GetFloat(Dictionary<string, string[]> dict, string iD, int column)
        {
            string s = dict[iD][column];
            float f;
            if (float.TryParse(s, out f))
            {
                return f;
            }
            else
            {
                return -1;
            }
        }


    }
}
