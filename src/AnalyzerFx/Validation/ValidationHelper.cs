/*
 * Provides checks that stop a run by throwing. The Assert methods fail an MSTest test through
 * Assert.Fail, while ValidationHelper throws plain Exceptions for a missing folder, a missing or
 * ambiguous project file, or compilation errors. The Assert methods query a CompilationContext and
 * narrow its classes with predicates that receive the compilation through their Context property.
 * FileContainsStrings reads a whole file and checks it for several strings at once.
 */
namespace AnalyzerFx.Validation
{
	using AnalyzerFx.Analyzer;
	using AnalyzerFx.Helpers;
	using Microsoft.CodeAnalysis;
	using Microsoft.VisualStudio.TestTools.UnitTesting;
	using System;
	using System.IO;
	using System.Linq;

	public static class ValidationHelper_Unused
	{
		public static void AssertHasExactlyOneInterface(CompilationContext compilationCtx)
		{
			var totalInterfaceCount = compilationCtx.Interfaces.Count;
			if (totalInterfaceCount == 0)
				Assert.Fail("No interface exists in the project");
			if (totalInterfaceCount > 1)
				Assert.Fail("More than one interface exists in the project\"");
		}

		/// <summary>
		/// Keeps the classes that have no base and implement the context's first interface, and
		/// fails unless exactly one remains. Interfaces.Nodes[0] needs at least one interface, and
		/// interfaceNode only names the interface in the messages.
		/// </summary>
		public static void AssertHasExactlyOneBaseClass_That_ImplementsInterface(CompilationContext compilationCtx, SyntaxNode interfaceNode)
		{
			var interfaceType = new Types.DeclarationType(compilationCtx.Interfaces.Nodes[0]);
			var implNodes = compilationCtx.Classes.Filter(new Predicates.HasNoBase { Context = compilationCtx.Compilation }).Filter(new Predicates.HasInterface(interfaceType) { Context = compilationCtx.Compilation });
			var interfaceName = SyntaxHelper.Identify(interfaceNode);
			if (implNodes.Nodes.Count == 0)
				Assert.Fail("There is no (base) class in the project that implements the " + interfaceName + " interface");
			if (implNodes.Nodes.Count > 1)
				Assert.Fail("There is more than one (base) class in the project that implements the " + interfaceName + " interface");
		}

		/// <summary>
		/// Runs the same exactly-one check, then also fails if the remaining class is not abstract.
		/// </summary>
		public static void AssertIsBaseClassAbstract(CompilationContext compilationCtx, SyntaxNode interfaceNode)
		{
			var interfaceType = new Types.DeclarationType(compilationCtx.Interfaces.Nodes[0]);
			var implNodes = compilationCtx.Classes.Filter(new Predicates.HasNoBase { Context = compilationCtx.Compilation }).Filter(new Predicates.HasInterface(interfaceType) { Context = compilationCtx.Compilation });
			var interfaceName = SyntaxHelper.Identify(interfaceNode);
			if (implNodes.Nodes.Count == 0)
				Assert.Fail("There is no (base) class in the project that implements the " + interfaceName + " interface");
			if (implNodes.Nodes.Count > 1)
				Assert.Fail("There is more than one (base) class in the project that implements the " + interfaceName + " interface");
			if (!new Predicates.IsAbstract { Context = compilationCtx.Compilation }.Evaluate(implNodes.Nodes[0]))
				Assert.Fail("The (base) class in the project that implements the " + interfaceName + " interface is not abstract");
		}


	}
	public static class ValidationHelper
	{
		public static void ThrowIfDirectoryDoesNotExist(string dir)
		{
			if (!Directory.Exists(dir))
				throw new Exception("The folder named \"" + dir + "\" does not exist: " + Path.GetFullPath(dir));

		}
		public static string GetSingleCsprojAtPathRecursive(string directory)
		{
			// Searches all subfolders, and zero or several .csproj files throw, so the folder must
			// hold exactly one project somewhere below it.
			var csprojectFiles = Directory.GetFiles(directory, "*.csproj", SearchOption.AllDirectories);
			if (csprojectFiles.Length == 0)
				throw new Exception("No .csproj file found under the " + directory + " folder (searching recursively)");
			if (csprojectFiles.Length > 1)
				throw new Exception("More than one .csproj file found under the " + directory + " folder (searching recursively)");
			return csprojectFiles[0];

		}

		public static void ThrowIfHasCompilationErrors(Compilation compilation)
		{
			var errors = compilation.GetCompilationErrorsAsString();
			// An empty error string means the compilation has no errors.
			if (errors != string.Empty)
			{
				throw new Exception("The project does not build. Errors detected during compilation: \r\n" + errors);

			}
		}

		/// <summary>
		/// Matching is case-insensitive and culture-invariant. An empty search list returns true,
		/// because All holds on an empty sequence.
		/// </summary>
		public static bool FileContainsStrings(string path, string[] searchStrings)
		{
			var contents = File.ReadAllText(path);
			return searchStrings.All(searchString => contents.Contains(searchString, StringComparison.InvariantCultureIgnoreCase));
		}
	}

}
