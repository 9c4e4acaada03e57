/*
 * Splits tab-separated table text into cells. TableTitle maps each header name to its column
 * position. A caller takes that index and reads the matching cell from each TableRow; an unknown
 * name's -1 comes back as empty text.
 */
using System;
using System.Collections.Generic;

namespace Tools
{
    /// <summary>
    /// 表格的一行：单元格以制表符分隔，RowIndex 为数据行序号
    /// </summary>
    public struct TableRow
    {
        public string[] TableInner;
        public int RowIndex;

        public void Init(string line, int rowIndex)
        {
            TableInner = line.Split('\t');
            RowIndex = rowIndex;
        }

        public string GetTextByCell(int cellIndex)
        {
            // An uninitialised row or an index past the cells, such as 4 on a four-cell line,
            // gives empty text instead of throwing.
            if (TableInner == null || cellIndex < 0 || cellIndex >= TableInner.Length)
                return string.Empty;
            return TableInner[cellIndex];
        }
    }

    /// <summary>
    /// 表格的标题行：列名到列序号
    /// </summary>
    public struct TableTitle
    {
        public string Title;
        private Dictionary<string, int> indexByName;

        public void Init(string line)
        {
            Title = line;
            indexByName = new Dictionary<string, int>();
            string[] names = line.Split('\t');
            for (int i = 0; i < names.Length; i++)
            {
                // With repeated column names, the first one keeps the index.
                if (!indexByName.ContainsKey(names[i]))
                    indexByName[names[i]] = i;
            }
        }

        public int GetIndexByName(string name)
        {
            int index;
            // An uninitialised title or a null name also gives -1.
            if (indexByName != null && name != null && indexByName.TryGetValue(name, out index))
                return index;
            return -1;
        }
    }
}
