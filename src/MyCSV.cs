using UnityEngine;

namespace MyLib
{
	public static class MyCSV
	{
		/// <summary>
		/// One row a line, cells split at ','; a short row is filled with empty cells.
		/// </summary>
		public static string[,] CSVLoad(ref TextAsset taCsvFile)
		{
			string[] strArrLine = taCsvFile.text.Replace("\r\n", "\n").TrimEnd('\n').Split('\n');
			int iColumnNum = 0;

			foreach (string strLine in strArrLine)
			{
				iColumnNum = System.Math.Max(iColumnNum, strLine.Split(',').Length);
			}

			string[,] strArrData = new string[strArrLine.Length, iColumnNum];

			for (int i = 0; i < strArrLine.Length; i++)
			{
				string[] strArrCell = strArrLine[i].Split(',');

				for (int j = 0; j < iColumnNum; j++)
				{
					strArrData[i, j] = j < strArrCell.Length ? strArrCell[j] : string.Empty;
				}
			}
			return strArrData;
		}
	}
}
