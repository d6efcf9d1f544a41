/*
 * Runs one of several named structural checks against a C# solution from the command line and
 * prints the resulting reports, showing failures in red. Main picks an AnalysisExecuter subclass
 * by its first argument, loads the single project of the solution named by the second, executes it
 * and passes AllResults to OutputReport. ValidationReportHelper provides reusable validation
 * steps. They find methods by their Description attribute and check object creation, method calls
 * and comment count, recording each outcome as a report on the shared Analysis. Its constructor
 * stores the compilation in SymbolManager, and the attribute lookups read it from there.
 */
namespace AnalyzerFx
{
	using AnalyzerFx.Analyzer;
	using AnalyzerFx.Reporting;
	using AnalyzerFx.Test;
	using VisitorAnalyzer.Test;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	
	class Program
	{
		static void Main(string[] args)
		{
			// args must hold at least two entries: args[0] names the check and args[1] is the
			// solution path. The project is loaded before the check name is examined, so an
			// unknown name is reported only after loading.
			var project = AnalysisLoader.SingleProjectFromSolutionPath(args[1]);
			// Names are matched exactly and case-sensitively. Any other name throws an
			// ArgumentException that lists the accepted ones.
			AnalysisExecuter analysis = args[0] switch
			{
				"Equipment" => new EquipmentConfig(project),
				"Template" => new TemplateConfig(project),
				"Form" => new FormConfig(project),
				"FormTest" => new FormTestConfig(project),
				"Hello" => new HelloConfig(project),
				_ => throw new ArgumentException("Unknown check: " + args[0] + " (Equipment, Template, Form, FormTest or Hello)")
			};
			// Runs the selected configuration against the loaded project. AllResults is read only
			// after this call.
			analysis.Execute();

			Console.WriteLine(project.Path);
			OutputReport(analysis.AllResults());
		}

		/// <summary>
		/// Loads a fixed solution, runs EquipmentConfig on it, then prints its path, the reports
		/// and a blank line. The other fixed-path methods below follow the same steps, each with
		/// its own configuration.
		/// </summary>
		static void BZ_ShapesTest()
		{
			var project = AnalysisLoader.SingleProjectFromSolutionPath(@"d:\Tanszek\BZ\Test\Task2 - DotNetCore\Shapes.sln");
			var analysis = new EquipmentConfig(project );
			analysis.Execute();
			IEnumerable<Report> report = analysis.AllResults();

			Console.WriteLine(project.Path);
			OutputReport(report);
			Console.WriteLine();
		}


		static void EquipmentTest2()
		{
			var project = AnalysisLoader.SingleProjectFromSolutionPath(@"C:\Users\fendaren\Documents\Visual Studio 2015\Projects\Roslyn\Analyzee\InputExample\HW1\BATMAN\Equipment\EquipmentInventory.sln");
			var analysis = new EquipmentConfig(project );
			analysis.Execute();
			IEnumerable<Report> report = analysis.AllResults();

			Console.WriteLine(project.Path);
			OutputReport(report);
			Console.WriteLine();
		}


		static void TemplateTest()
		{
			var project = AnalysisLoader.SingleProjectFromSolutionPath(@"C:\Users\fendaren\Documents\visual studio 2015\Projects\Misc\TemplateMethod\TemplateMethod.sln");
			var analysis = new TemplateConfig(project );
			analysis.Execute();
			IEnumerable<Report> report = analysis.AllResults();
			
			Console.WriteLine(project.Path);
			OutputReport(report);
			Console.WriteLine();
		}

		static void FormTest()
		{
			var project = AnalysisLoader.SingleProjectFromSolutionPath(@"C:\Users\fendaren\Documents\Visual Studio 2015\Projects\Roslyn\Analyzee\Model & Kód\Forms\Forms.sln");
			var analysis = new FormConfig(project );
			analysis.Execute();
			IEnumerable<Report> report = analysis.AllResults();

			Console.WriteLine(project.Path);
			OutputReport(report);
			Console.WriteLine();
		}

		static void FormTestAlternate()
		{
			var project = AnalysisLoader.SingleProjectFromSolutionPath(@"C:\Users\fendaren\Documents\Visual Studio 2015\Projects\Roslyn\Analyzee\Model & Kód\FormsAlternate\Forms.sln");
			var analysis = new FormConfig(project );
			analysis.Execute();
			IEnumerable<Report> report = analysis.AllResults();

			Console.WriteLine(project.Path);
			OutputReport(report);
			Console.WriteLine();
		}

		/// <summary>
		/// Repeats the same load, execute and print cycle for each solution path in the array, with
		/// a blank line between outputs.
		/// </summary>
		static void EquipmentTest()
		{
			foreach (var dir in new string[] { @"C:\Users\lornenex\Documents\Visual Studio 2015\Projects\Roslyn\Analyzee\03 EquipmentPélda - Kész\EquipmentInventory.sln",
				@"C:\Users\lornenex\Documents\Visual Studio 2015\Projects\Roslyn\Analyzee\03 EquipmentPélda - Hibás\EquipmentInventory.sln" })
			{
				var project = AnalysisLoader.SingleProjectFromSolutionPath(dir);

				var analysis = new EquipmentConfig(project );
				analysis.Execute();
				IEnumerable<Report> report = analysis.AllResults();

				Console.WriteLine(project.Path);
				OutputReport(report);
				Console.WriteLine();
			}
		}

		static void HelloTest()
		{
			foreach (var dir in new string[] { @"C:\Users\fendaren\Documents\Visual Studio 2015\Projects\Roslyn\Analyzee\01 HelloWorld kész\HelloWorld.sln" })
			{
				var project = AnalysisLoader.SingleProjectFromSolutionPath(dir);

				var analysis = new HelloConfig(project );
				analysis.Execute();
				IEnumerable<Report> report = analysis.AllResults();

				Console.WriteLine(project.Path);
				OutputReport(report);
				Console.WriteLine();
			}
		}

		/// <summary>
		/// Prints each report's DetailedResult in order: failed reports in red, successful ones in
		/// the current color.
		/// </summary>
		public static void OutputReport(IEnumerable<Report> AnalysisReport)
		{
			// Console.WindowWidth can only be set on Windows, so the widening is skipped
			// elsewhere. The window grows by 20 columns on every call, not just the first.
			if (OperatingSystem.IsWindows())
				Console.WindowWidth += 20;

			foreach (Report report in AnalysisReport)
			{
				if (report.Success)
				{
					Console.WriteLine(report.DetailedResult);
				}
				else
				{
					// The previous foreground color is saved and restored so that only the failed
					// report's text is red.
					var currFg = Console.ForegroundColor;
					Console.ForegroundColor = ConsoleColor.Red;
					Console.WriteLine(report.DetailedResult);
					Console.ForegroundColor = currFg;
				}
			}

		}
	}
}

namespace AnalyzerFx
{
	using AnalyzerFx.Analyzer;
	using AnalyzerFx.Extensions;
	using AnalyzerFx.Helpers;
	using Microsoft.CodeAnalysis;
	using Microsoft.CodeAnalysis.CSharp.Syntax;
	using System;
	using System.Collections.Generic;
	using System.Linq;

	/// <summary>
	/// The Validate methods record their outcomes as reports on the Analysis given to the
	/// constructor, and some also return what they found for later checks.
	/// </summary>
	public class ValidationReportHelper
	{

		Analysis analysis;

		public ValidationReportHelper(Analysis analysis)
		{
			this.analysis = analysis;
			// SymbolManager.Compilation is static, so creating a helper points every later
			// SymbolManager lookup at this analysis's compilation, including the static
			// GetDescriptionAttributedMethods.
			SymbolManager.Compilation = analysis.Compilation;
		}

		/// <summary>
		/// Collects methods whose DescriptionAttribute carries attributeText as a constructor
		/// argument. GetSingle_AddReport then picks the single result and records the outcome,
		/// receiving notFoundIsSuccess unchanged.
		/// </summary>
		public IMethodSymbol ValidateGetSingle_DesciptionAttributedMethod(string attributeText, bool notFoundIsSuccess = false)
		{
			var candidateMethods = SymbolManager.GetSymbolsFor_BaseMethods<MethodDeclarationSyntax>(symbol =>
			{
				var attr = symbol.GetAttribute("DescriptionAttribute");
				if (attr == null)
					return false;
				return attr.AttributeHasCtorArgument_CompareNoCase(attributeText);
			});

			return this.analysis.GetSingle_AddReport(candidateMethods, "The project must contain a function decorated with the Description(\"" + attributeText + "\") attribute", notFoundIsSuccess);

		}

		/// <summary>
		/// Same as the overload above, but alternative texts are also accepted, through
		/// GetDescriptionAttributedMethods.
		/// </summary>
		public IMethodSymbol ValidateGetSingle_DesciptionAttributedMethod(string attributeText, string[] additionallyAccepterdAttributeTexts = null, bool notFoundIsSuccess = false)
		{
			var candidateMethods = GetDescriptionAttributedMethods(attributeText, additionallyAccepterdAttributeTexts);
			return this.analysis.GetSingle_AddReport(candidateMethods, "The project must contain a function decorated with the Description(\"" + attributeText + "\") attribute", notFoundIsSuccess);

		}

		/// <summary>
		/// Gathers every method tagged with an accepted Description text and merges their bodies
		/// into one node list, so code spread over several tagged methods is checked as a whole.
		/// </summary>
		public (bool isSequenced, IMethodSymbol[] methodSymbols, SyntaxNode[] mergedSyntaxNodes, string mergedId, SyntaxTree syntaxTreeOfSingleMethod) ValidateGetMerged_DescriptionAttributedMethods(string attributeText, string[] additionallyAccepterdAttributeTexts = null, bool notFoundIsSuccess = false)
		{
			var candidateMethodSymbols = GetDescriptionAttributedMethods(attributeText, additionallyAccepterdAttributeTexts);
			// When nothing matches, a failure is recorded and the result is false with every other
			// tuple item null, so callers must check isSequenced first.
			if (candidateMethodSymbols.Length == 0)
			{
				this.analysis.ReportSimpleFailure("The project must contain a function decorated with the Description(\"" + attributeText + "\") attribute");
				return (false, null, null, null, null);
			}
			// Tagged methods spread over more than one syntax tree are reported as inconclusive,
			// not failed, and return the same all-null result. This keeps the returned syntax tree
			// valid for every merged node.
			if (candidateMethodSymbols.Select(m => m.SingleSyntaxNode().SyntaxTree).Distinct().Count() > 1)
			{
				this.analysis.ReportSimpleInconclusive("The Description(\"" + attributeText + "\") attribute can appear in only one place in the project");
				return (false, null, null, null, null);
			}

			// Descendant nodes of all tagged methods are concatenated in candidate order. The id
			// joins their metadata names, so methods Draw and Paint give "Draw/Paint".
			var mergedSyntaxNodes = candidateMethodSymbols.SelectMany(m => m.SingleSyntaxNode().DescendantNodes()).ToArray();
			var mergedId = string.Join("/", candidateMethodSymbols.Select(m => m.MetadataName));
			return (true, candidateMethodSymbols, mergedSyntaxNodes, mergedId, candidateMethodSymbols.First().SingleSyntaxNode().SyntaxTree);


		}

		/// <summary>
		/// Returns the methods whose DescriptionAttribute matches any accepted text, checked
		/// through AttributeHasCtorArgument_CompareNoCase. It reads SymbolManager.Compilation,
		/// which the constructor sets.
		/// </summary>
		public static IMethodSymbol[] GetDescriptionAttributedMethods(string attributeText, string[] additionallyAccepterdAttributeTexts)
		{

			// The primary text is appended after the alternatives, so ("Area", ["Size"]) gives
			// ["Size", "Area"]. A null array leaves just the primary text.
			string[] acceptedAttributeTexts;
			if (additionallyAccepterdAttributeTexts == null)
				acceptedAttributeTexts = new string[] { attributeText };
			else
			{
				var l = new List<string>(additionallyAccepterdAttributeTexts);
				l.Add(attributeText);
				acceptedAttributeTexts = l.ToArray();
			}


			var candidateMethods = SymbolManager.GetSymbolsFor_BaseMethods<MethodDeclarationSyntax>(symbol =>
			{
				var attr = symbol.GetAttribute("DescriptionAttribute");
				// Methods without a DescriptionAttribute are never candidates.
				if (attr == null)
					return false;
				return attr.AttributeHasCtorArgument_CompareNoCase(acceptedAttributeTexts);
			}
			);
			return candidateMethods;
		}

		public void ValidateCreatesObjectOfType(IEnumerable<SyntaxNode> nodes,
			string qualifiedTypeName,
			string callingMethod,
			Func<SeparatedSyntaxList<ArgumentSyntax>, bool> argumentsPredicate,
			SemanticModel semanticModel)
		{
			ValidateCreatesObjectOfAnyType(nodes, new string[] { qualifiedTypeName }, callingMethod, argumentsPredicate, semanticModel);
		}

		/// <summary>
		/// Passes when the nodes create an object of at least one of the named types. Each name is
		/// resolved with GetTypeByMetadataName, so it must be a metadata name such as
		/// "Shapes.Circle", with a backtick arity suffix for generics.
		/// </summary>
		public void ValidateCreatesObjectOfAnyType(IEnumerable<SyntaxNode> nodes,
			string[] qualifiedTypeNames,
			string callingMethod,
			Func<SeparatedSyntaxList<ArgumentSyntax>, bool> argumentsPredicate,
			SemanticModel semanticModel)
		{
			// A null or empty name list throws before any report is recorded, since the messages
			// below need at least one name.
			if (qualifiedTypeNames == null || qualifiedTypeNames.Length == 0)
				throw new ArgumentException("qualifiedTypeNames");

			var someClassTypeMatch = qualifiedTypeNames.Any(qualifiedTypeName => nodes.CheckDescendants_CreatesObjectOfType(analysis.Compilation.GetTypeByMetadataName(qualifiedTypeName), argumentsPredicate, semanticModel));

			// Exactly one report is recorded either way; only its wording depends on how many
			// names were given.
			if (qualifiedTypeNames.Length == 1)

				this.analysis.ReportSimple(someClassTypeMatch, $"The {callingMethod} function instantiates the {qualifiedTypeNames[0]} class.");
			else
				this.analysis.ReportSimple(someClassTypeMatch, $"The {callingMethod} function instantiates one of the {string.Join(",", qualifiedTypeNames)} classes.");

		}

		/// <summary>
		/// Records whether any of the nodes calls methodToBeCalled and returns the same flag, so
		/// callers can skip dependent checks.
		/// </summary>
		public bool ValidateCallsMethod(IEnumerable<SyntaxNode> nodes, string methodToBeCalled, string callingMethod)
		{
			var isFound = nodes.CheckDescendants_CallsMethod(methodToBeCalled);
			this.analysis.ReportSimple(isFound, $"The {callingMethod} function calls the {methodToBeCalled} method.");
			return isFound;
		}

		/// <summary>
		/// Counts comments of every kind across the compilation, ignoring AssemblyInfo.cs. The
		/// check passes at 10 or more, so 9 comments fail and 10 pass.
		/// </summary>
		public void Validate_HasEnoughComments()
		{
			var commentCount = CommentHelper.GetCommentCount(this.analysis.Compilation, CommentKind.All, excludeSourceFiles: new string[] { "AssemblyInfo.cs" });
			this.analysis.ReportSimple(commentCount >= 10, "The source code must be provided with an adequate number of comments (code comments)");

		}



	}
}
