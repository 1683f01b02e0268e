/*
 * Select element tag with id and name set from one string, plus helpers that add JQOption
 * children.
 */
namespace CALNETEC.HTML.JQuery
{
	public class JQSelect:JQTag
	{
		public JQSelect():base("select")
		{
		}

		public JQSelect(string yIDundNAME):this()
		{
			ID = yIDundNAME;
			Name = yIDundNAME;
		}

		public JQOption AddOption()
		{
			return AddObject(new JQOption());
		}

		public JQOption AddOption(string yValue, bool ySelected)
		{
			return AddObject(new JQOption(yValue, ySelected));
		}

		public JQOption AddOption(string yDisplayText, string yValue, bool ySelected)
		{
			// Builds the same option as JQOption's three-argument constructor.
			var result = new JQOption(yValue, ySelected);
			result.AddRun(yDisplayText);
			return AddObject(result);
		}
	}
}
