/*
 * Prints a directory subtree as indented entry names, rooted at an LDAP path, a named child of the
 * default entry, or the default entry itself; Browse recurses depth first.
 */
using System;
using System.DirectoryServices;

namespace DirectoryBrowser
{
	class ADBrowser
	{
		[STAThread]
		static void Main(string[] args)
		{

			DirectoryEntry entryBase;

			if (args.Length >= 1)
			{
				try
				{
					string name = args[0];

					// Only arguments starting with "LDAP:" are bound directly; others are looked
					// up among the default entry's children.
					if (name.StartsWith("LDAP:"))
                        entryBase = new DirectoryEntry(name);
					else
					{
						DirectoryEntry searchRoot = new DirectoryEntry();
						entryBase = searchRoot.Children.Find(args[0]);
					}
				}
				catch (Exception e)
				{
					// A failed bind or lookup prints the error and usage, then exits without
					// browsing.
					Console.WriteLine(e.Message);
					Console.WriteLine("Usage: DirectoryBrowser.exe [objectBaseDN-Or-ADsPath]");

					return;
				}
			}
			else
			{
				entryBase = new DirectoryEntry();
			}

			Browse(entryBase, 0);

			Console.WriteLine("------ End of objects ---------");
			Console.ReadLine();
		}

		private static void Browse(DirectoryEntry entryBase, int level)
		{
			Indent(level);
			// Each child prints two more spaces than its parent.
			level++;

			Console.WriteLine(entryBase.Name);
			foreach (DirectoryEntry entryChild in entryBase.Children)
				Browse(entryChild, level);
		}

		private static void Indent(int level)
		{
			for (int i = 0; i < level; i++)
				Console.Write("  ");
		}
	}
}
