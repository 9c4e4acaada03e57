/*
 * Keeps text tables in a static dictionary keyed by name and answers cell lookups by row and
 * column name. LoadResouceTable reads text from Resources or else from a file path, strips
 * carriage returns, and parses it once per name into an ExcelTable. The first line becomes the
 * title, and later non-empty lines become rows. Lookups pass from TableReader's static methods to
 * ExcelTable, which finds the column index from the title and reads the row's cell. An empty or
 * "undefined" cell falls back to row 0's value. Getters keyed by first-cell text return 0 on bad
 * text, while getters keyed by row index use Convert or Parse and throw.
 */
using System.IO;
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;


namespace Tools
{
    /// <summary>
    /// 读取表格，接口提供读取表格字符串接口
    /// </summary>
    public class TableReader
    {
        /// <summary>
        /// 本地没有数据的时候返回的默认值
        /// </summary>
        public const string Cfg_DefaultValue = "undefined";

        /// <summary>
        /// 这个字典保存着已经加载到内存的表格
        /// </summary>
        private static Dictionary<string, ExcelTable> tableDict = new Dictionary<string, ExcelTable>();

        /// <summary>
        /// 加载 txt 格式资源表格到内存
        /// </summary>
        /// <param name="TableResourcePath">表格在Resourec文件夹中的相对路径</param>
        /// <param name="TableName">表格标签</param>
        /// <param name="callBack">表格加载完毕事件</param>
        /// <param name="isAbsolutePath">只有为true时TableResourcePath作为绝对路径 否则为Resources下相对路径</param>
        public static void LoadResouceTable(string TableResourcePath, string TableName, Action callBack,
            bool isAbsolutePath = false)
        {
            // Resources is tried first even when isAbsolutePath is true. The file is read only
            // when that asset is missing or empty, and File.ReadAllText throws if the path does
            // not exist.
            TextAsset txt = Resources.Load<TextAsset>(TableResourcePath);
            string input = string.Empty;
            if (txt != null && !String.IsNullOrEmpty(txt.text))
            {
                input = txt.text;
            }
            else if (isAbsolutePath)
            {
                input = File.ReadAllText(TableResourcePath);
            }

            // If neither source gives text, nothing is stored and the callback is not called.
            if (input != string.Empty)
            {
                //windows 写入文件会附加\r 统一去除
                input = input.Replace("\r", string.Empty);
                ExcelTable table;

                // A name that is already loaded keeps its first table. The new text is dropped,
                // but the callback still runs, so to reload a table, ClearResource must be called
                // first.
                if (tableDict.TryGetValue(TableName, out table) == false)
                {
                    table = new ExcelTable(TableName, input);
                    table.szName = TableName;
                    tableDict[TableName] = table;

                    if (callBack != null)
                    {
                        callBack();
                    }
                }
                else
                {
                    Debugger.Log("table is exist.TableName={0}", TableName);
                    if (callBack != null)
                    {
                        callBack();
                    }
                }
            }
        }

        public static void ClearResource(string TableName)
        {
            // An unknown name is ignored. After removal, the next load under that name parses
            // fresh text.
            if (tableDict.ContainsKey(TableName) == true)
            {
                tableDict.Remove(TableName);
            }
        }

        #region 通过行、列名查找表格

        /// <summary>
        /// 从表格中查找行、列对应的值，结果作为字符串返回
        /// </summary>
        /// <param name="tableName">表格名</param>
        /// <param name="RowFirstCellContent">行首单元格内容</param>
        /// <param name="CellName">列名</param>
        public static string GetStringFromTable(string tableName, string RowFirstCellContent, string CellName)
        {
            ExcelTable table;
            // An unknown table name gives an empty string, which the TryParse wrappers below turn
            // into 0.
            if (tableDict.TryGetValue(tableName, out table))
            {
                return table.GetTextByRowCellName(RowFirstCellContent, CellName);
            }
            return string.Empty;
        }

        /// <summary>
        /// 从表格中查找行、列对应的值，结果作为Double返回
        /// </summary>
        /// <param name="tableName">表格名</param>
        /// <param name="RowFirstCellContent">行首单元格内容</param>
        /// <param name="CellName">列名</param>
        public static double GetNumberFromTable(string tableName, string RowFirstCellContent, string CellName)
        {
            string value = GetStringFromTable(tableName, RowFirstCellContent, CellName);
            double number_value = 0;
            // Parsing ignores the device culture, so '.' is always the decimal point, and
            // thousands separators are accepted: "1,234.5" gives 1234.5. Empty or bad text leaves
            // 0.
            double.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out number_value);
            return number_value;	//出错返回0
        }

        public static float GetSingleFromTable(string tableName, string RowFirstCellContent, string CellName)
        {
            string value = GetStringFromTable(tableName, RowFirstCellContent, CellName);
            float single_value = 0;
            // Same rules as the double version, so "2.5" gives 2.5f and an unknown cell gives 0.
            float.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out single_value);
            return single_value;
        }

        public static int GetIntFromTable(string tableName, string RowFirstCellContent, string CellName)
        {
            string value = GetStringFromTable(tableName, RowFirstCellContent, CellName);
            int int_value = 0;
            // This uses the current culture with no decimal point allowed, so "12.0" gives 0. The
            // row-index overload cuts at '.' and gives 12.
            int.TryParse(value, out int_value);
            return int_value;
        }

        public static long GetLongFromTable(string tableName, string RowFirstCellContent, string CellName)
        {
            string value = GetStringFromTable(tableName, RowFirstCellContent, CellName);
            long long_value = 0;
            // Same as the int version: "7.0" or text outside the long range gives 0.
            long.TryParse(value, out long_value);
            return long_value;
        }

        #endregion

        #region 对外公开的用于读取表的接口函数

        /// <summary>
        /// 获取表格的总行数
        /// </summary>
        public static int GetTableTotleRowNum(string tableName)
        {
            ExcelTable table;
            if (tableDict.TryGetValue(tableName, out table))
            {
                // The title line is not counted, so a title plus three data lines gives 3.
                return table.nTotleNum;
            }
            return 0;
        }

        /// <summary>
        /// 通过第一个单元格的内容获取行号 前期只有策划数据可以通过这一方式读取,预期之外的情况返回0  
        /// </summary>
        public static int GetRowIndexByFirstCell(string tableName, string FirstCellContent)
        {
            ExcelTable table;
            if (tableDict.TryGetValue(tableName, out table))
            {
                // GetRow returns the first row when the key is not found, so this then gives the
                // first row's RowIndex. On a table with no rows it throws.
                return table.GetRow(FirstCellContent).RowIndex;
            }
            return 0;
        }

        /// <summary>
        /// 通过 表格名 行索引 列名 选定要返回的那个数据 ，作为字符串获取
        /// </summary>
        public static string GetStringFromTable(string tableName, int RowIndex, string CellName)
        {
            ExcelTable table;
            if (tableDict.TryGetValue(tableName, out table))
            {
                // RowIndex is a position in the parsed row list, with 0 as the first line after
                // the title.
                return table.GetTextByRowIndexCellName(RowIndex, CellName);
            }
            return string.Empty;
        }

        /// <summary>
        /// 通过 表格名 行索引 列名 选定要返回的那个数据 ，作为Double获取
        /// </summary>
        public static double GetNumberFromTable(string tableName, int RowIndex, string CellName)
        {
            string tableValue = GetStringFromTable(tableName, RowIndex, CellName);
            double numValue = Convert.ToDouble(tableValue, CultureInfo.InvariantCulture);
            return numValue;
        }

        /// <summary>
        /// 通过 表格名 行索引 列名 选定要返回的那个数据 ，作为float获取
        /// </summary>
        public static float GetSingleFromTable(string tableName, int RowIndex, string CellName)
        {
            string tableValue = GetStringFromTable(tableName, RowIndex,
                CellName);
            // Like the double version, this throws on empty text, and '.' is the decimal point
            // whatever the culture.
            float numValue = Convert.ToSingle(tableValue, CultureInfo.InvariantCulture);
            return numValue;
        }

        /// <summary>
        /// 通过 表格名 行索引 列名 选定要返回的那个数据 ，作为int获取
        /// </summary>
        public static int GetIntFromTable(string tableName, int RowIndex, string CellName)
        {
            string tableValue = GetStringFromTable(tableName, RowIndex, CellName);
            // Everything from the first '.' on is dropped, so this truncates rather than rounds:
            // "12.9" gives 12 and "-0.5" gives "-0", which is 0. Empty text still throws.
            tableValue = tableValue.Split('.')[0];
            int numValue = Convert.ToInt32(tableValue);
            return numValue;
        }

        /// <summary>
        /// 通过 表格名 行索引 列名 选定要返回的那个数据 ，作为long获取
        /// </summary>
        public static long GetLongFromTable(string tableName, int RowIndex, string CellName)
        {
            string tableValue = GetStringFromTable(tableName, RowIndex, CellName);
            tableValue = tableValue.Split('.')[0];
            // Same truncation as the int version: "9000000000.7" gives 9000000000.
            long numValue = Convert.ToInt64(tableValue);
            return numValue;
        }

        /// <summary>
        /// 通过 表格名 行索引 列名 选定要返回的那个数据 ，作为ulong获取
        /// </summary>
        public static ulong GetuLongFromTable(string tableName, int RowIndex, string CellName)
        {
            string tableValue = GetStringFromTable(tableName, RowIndex, CellName);
            tableValue = tableValue.Split('.')[0];
            // Truncation works as in the int version. Negative text throws OverflowException,
            // because "-1" does not fit in a ulong.
            ulong numValue = Convert.ToUInt64(tableValue);
            return numValue;
        }

        /// <summary>
        /// 通过 表格名 行索引 列名 选定要返回的那个数据 ，作为Decima获取
        /// </summary>
        public static decimal GetDecimalFromTable(string tableName, int RowIndex, string CellName)
        {
            string tableValue = GetStringFromTable(tableName, RowIndex, CellName);
            decimal numValue = new decimal(0);
            // decimal.Parse's default style has no exponent, so text like "1.5E3" needs the Float
            // style and then gives 1500.
            if (tableValue.Contains("e") || tableValue.Contains("E"))
            {
                numValue = Decimal.Parse(tableValue, NumberStyles.Float | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture);
            }
            else
            {
                numValue = decimal.Parse(tableValue, CultureInfo.InvariantCulture);
            }

            return numValue;
        }

        //获取Excel表格的标题行(第一行),每个单元格作为 Key 名称，其中存储的内容是表格中标题对应的列数，对应代码中读取表格的索引;
        public static string GetTableTitle(string tableName)
        {
            ExcelTable table;
            if (tableDict.TryGetValue(tableName, out table))
            {
                // An unknown table name gives empty text instead of throwing.
                return table.GetTitleTable().Title;
            }

            return string.Empty;
        }

        #endregion
    }

    /// <summary>
    /// 表格对象，利用包含System.String的List模拟表格
    /// 第一行为标题，识别其列名
    /// </summary>
    public struct ExcelTable
    {
        //表格名称
        public string szName;
        //标题
        private TableTitle Title;
        //所有行集合
        private List<TableRow> Rows;

        //自动解析表，提取出标题和行，换行分隔符
        public ExcelTable(string TableName, string InputText)
        {
            // Lines are split on '\n' alone. The value given to each row's Init is i - 1, so it
            // equals the row's list position only while no earlier line was skipped or joined.
            string[] lineArr = InputText.Split('\n');
            Rows = new List<TableRow>();
            TableTitle tmpTitle = new TableTitle();
            szName = TableName;
            if (lineArr != null && lineArr.Length > 0)
            {
                for (int i = 0; i < lineArr.Length; i++)
                {
                    if (string.IsNullOrEmpty(lineArr[i]))
                    {
                        Debugger.Log("检查行 {0}->{1}", i, lineArr[i]);
                        continue;
                    }
                    if (i == 0)
                    {
                        //读取标题行
                        tmpTitle.Init(lineArr[i]);
                    }
                    else
                    {
                        string lineStr = lineArr[i];
                        // A row that still holds '\r' is joined with the next line into one row,
                        // and that next line is skipped. The bound check makes sure a next line
                        // exists.
                        if (lineStr.Contains('\r') && i < lineArr.Length - 1)
                        {
                            lineStr = lineStr + '\n' + lineArr[i + 1];
                            i = i + 1;
                        }

                        TableRow row = new TableRow();
                        row.Init(lineStr, i - 1);
                        Rows.Add(row);
                    }
                }
            }

            // The title is built in a local and assigned last, because a struct constructor can't
            // use its own fields through this until every field is assigned.
            Title = tmpTitle;
        }

        /// <summary>
        /// 通过 行首第一个单元格的内容用于确定行 列名确定列
        /// 由配置表开始启用 行号/列名 方式形成二维索引
        /// </summary>
        public string GetTextByRowCellName(string RowFirstCellContent, string CellName)
        {
            string cellText = string.Empty;
            // Matching is exact equality on the first cell. No match gives -1, and the call below
            // treats -1 as out of range and returns empty text.
            int rowIndex = Rows.FindIndex(p => p.TableInner[0] == RowFirstCellContent);
            cellText = GetTextByRowIndexCellName(rowIndex, CellName);
            return cellText;
        }

        /// <summary>
        /// 根据行与列的名字，查询出单元格里对应数据，作为字符串返回
        /// </summary>
        /// <param name="RowIndex">行索引</param>
        /// <param name="CellName">标题栏中的列名</param>
        public string GetTextByRowIndexCellName(int RowIndex, string CellName)
        {
            string cellText = string.Empty;
            int cellIndex = Title.GetIndexByName(CellName);
            // An unknown column, which gives a negative index, or a row outside the list returns
            // empty text.
            if (cellIndex >= 0 && RowIndex >= 0 && RowIndex < Rows.Count)
            {
                cellText = Rows[RowIndex].GetTextByCell(cellIndex);
                // Row 0 acts as defaults. If row 5's cell in a column is empty and row 0's is "3",
                // then "3" is returned. Row 0 itself has no fallback.
                if (string.IsNullOrEmpty(cellText) || cellText == TableReader.Cfg_DefaultValue)
                {
                    if (RowIndex != 0)
                    {
                        cellText = Rows[0].GetTextByCell(cellIndex);
                    }
                }
            }

            return cellText;
        }

        /// <summary>
        /// 通过字符串查找第一个单元格包含想要的字符串  对ID进行的类似 ID 与 ID-N的查找
        /// </summary>
        public TableRow GetRow(string key)
        {
            // Find returns a default TableRow when nothing matches, and its null TableInner is the
            // not-found signal. Despite the summary, matching is exact equality, not a contains
            // test.
            TableRow tmpRow = Rows.Find(p => p.TableInner[0] == key);
            if (tmpRow.TableInner == null)
                tmpRow = Rows[0];

            return tmpRow;
        }

        /// <summary>
        /// 通过行索引查找对应的行
        /// </summary>
        public TableRow GetRow(int index)
        {
            // Only the upper bound is checked, so a negative index throws. Past the end, a default
            // row with null TableInner is returned.
            if (index >= Rows.Count)
                return new TableRow();
            return Rows[index];
        }

        public TableTitle GetTitleTable() { return Title; }
        /// <summary>
        /// Rows is null only in a default-constructed ExcelTable, which reports 0 rows here.
        /// </summary>
        public int nTotleNum { get { return Rows == null ? 0 : Rows.Count; } }
    }

}
