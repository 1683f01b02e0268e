namespace CALNETEC.Common
{
	public interface ICSVParserFillable
	{
		/// <summary>
		/// Implementers fill their own fields from the given CSVParser.
		/// </summary>
		void FillFromParser(CSVParser yParser);
	}
}
