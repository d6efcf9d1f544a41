/*
 * Finds the one class declared as Editbox in any syntax tree of the compilation, throwing if there
 * is none or more than one. It then resolves that class's symbol, discards it, and prints the
 * class name.
 */
namespace VisitorAnalyzer.Test
{
	using System;
	using System.Linq;
	using AnalyzerFx.Analyzer;
	using Microsoft.CodeAnalysis;
	using Microsoft.CodeAnalysis.CSharp.Syntax;

	internal class FormTestConfig : AnalysisExecuter
	{
		public FormTestConfig(Analysis analysis) : base(analysis)
		{
		}

		protected override void Configuration()
		{
			var editboxClass = analysis.Compilation.SyntaxTrees
				.SelectMany(tree => tree.GetRoot().DescendantNodes().OfType<ClassDeclarationSyntax>())
				.Where(node => node != null && node.Identifier.ToString() == "Editbox")
				.Single();

			analysis.Compilation.GetSemanticModel(editboxClass.SyntaxTree).GetDeclaredSymbol(editboxClass);

			Console.WriteLine(editboxClass.Identifier);
		}
	}
}
