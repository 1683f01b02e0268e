using System;
using System.IO;
using System.Reflection;
using Xunit;

// The programs' tests swap the console and the process exit code, which are global.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CALNETEC.Tests
{
	/// <summary>Runs a program's own Main and returns what it printed and its exit code.</summary>
	internal static class ProgramRunner
	{
		public static int Run(string yAssemblyName, out string yOutput, params string[] yArgs)
		{
			MethodInfo main = Assembly.Load(yAssemblyName).EntryPoint;
			TextWriter oldOut = Console.Out;
			StringWriter writer = new StringWriter();
			Console.SetOut(writer);
			System.Environment.ExitCode = 0;
			try
			{
				object result = main.Invoke(null, new object[] { yArgs });
				yOutput = writer.ToString();
				return result is int ? (int)result : System.Environment.ExitCode;
			}
			finally
			{
				Console.SetOut(oldOut);
				System.Environment.ExitCode = 0;
			}
		}
	}
}
