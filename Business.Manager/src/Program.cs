using System;

namespace Business.Manager
{
	public class Program
	{
		/// <summary>
		/// Runs until a line or the end of standard input arrives.
		/// </summary>
		public static void Main(string[] args)
		{
			Manager manager = new Manager(args);
			Console.In.ReadLine();
			manager.Dispose();
		}
	}
}
