using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace CALNETEC.Common
{
	[Serializable]
	public class ArrayHelpers
	{
		//=========================
		// Kapitel 3. Methode 3
		// Rueckgabe: Den linearen Index des Elements in Zeile yRow und Spalte yColumn
		public static int Element(string [,] yArray, int yRow, int yColumn)
		{
			// The column count is used as the stride: in a 3x2 array, row 1 and column 1 give 1*2+1 =
			// 3.
			return (yRow * yArray.GetLength(1) + yColumn);
		}

		//=========================
		// Kapitel 3. Methode 2
		// Rueckgabe: Den Index im Array, der dem Array notwendig ist um yExpression in einem Array von yElementsSearched Elementen aufzufinden, der aber beim Index yStartElement angefangen wird
		public static int Scan(string[,] yArray, string yExpression, int yStartElement, int yElementsSearched)
		{
			int myReturnValue = -1;
			bool mySearchStarted = false;
			int i = 0;
			bool myFound = false;

			for (int mySection = 0; mySection < yArray.GetLength(1); mySection++)
			{
				for (int myRow = 0; myRow < yArray.GetLength(0); myRow ++)
				{
					i++;
					if (i >= yStartElement)
					{
						mySearchStarted = true;
					}

					if (mySearchStarted && yArray[myRow, mySection] == yExpression)
					{
						myReturnValue = i;
						myFound = true;
					}
					if (i > yStartElement + yElementsSearched || myFound)
					{
						break;
					}
				}
				if (i > yStartElement + yElementsSearched || myFound)
				{
					break;
				}
			}
			return myReturnValue;
		}
		//=========================
		// Kapitel 3. Methode 1
		// Rueckgabe: Den Index des position-ten Element im Arrays. Dabei sollte ySubscript 0 sein bei der ersten Spalte,
		//			und 1 bei der zweiten Spalte
		public static int Subscript(string[,] yArray, int yElementNumber, int ySubscript)
		{
			int myReturnValue = -1;
			int i = 0;

			for (int mySection = 0; mySection < yArray.GetLength(1); mySection++)
			{
				for (int myRow = 0; myRow < yArray.GetLength(0); myRow ++)
				{
					i++;
					if (i == yElementNumber)
					{
						switch (ySubscript)
						{

							case 0:
								myReturnValue = myRow;
								break;
							case 1:
								myReturnValue = mySection;
								break;
						}
					}
					if (myReturnValue >= 0)
					{
						break;
					}
				}
				if (myReturnValue >= 0)
				{
					break;
				}
			}
			return myReturnValue;
		}
		/// <summary>
		/// The last chunk holds the remainder: 7 items with size 3 give 3, 3 and 1. An empty array
		/// gives no chunks.
		/// </summary>
		public static T[][] SplitArray<T>(T[] yArray, int ySplitSize)
		{
			if (yArray == null)
				throw new ArgumentNullException("yArray");
			if (ySplitSize < 1)
				throw new ArgumentException("Die SplitSize muss mind. 1 betragen!", "ySplitSize");

			List<T[]> resultList = new List<T[]>();

			int cur = 0;
			while (cur < yArray.Length)
			{
				int clen = ySplitSize;
				if (clen > (yArray.Length - cur))
					clen = (yArray.Length - cur);

				T[] cres = new T[clen];
				Array.Copy(yArray, cur, cres, 0, cres.Length);
				resultList.Add(cres);

				cur += cres.Length;
			}

			return resultList.ToArray();
		}
		public static T[][] SplitArray<T>(IEnumerable<T> yEnumerable, int ySplitSize)
		{
			return ArrayHelpers.SplitArray(yEnumerable.ToArray(), ySplitSize);
		}
	}
}
