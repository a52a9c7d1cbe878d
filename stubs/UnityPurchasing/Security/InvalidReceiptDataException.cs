// Stand-in for Unity IAP (billing): thrown when a receipt cannot be read.
using System;

namespace UnityEngine.Purchasing.Security
{
	public class InvalidReceiptDataException : Exception
	{
		public InvalidReceiptDataException()
		{
		}
	}
}
