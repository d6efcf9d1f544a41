/*
 * Checks a form exercise. It requires an IForm interface and one root class implementing it, with
 * an abstract string member and an abstract double or int member. Subclasses must override both
 * members. It also requires a Controls.Textbox subclass that implements the interface, and a class
 * that collects IForm items and loops over them. Each FoundSingle stores its result under a label
 * and later steps fetch results by label, so the steps must keep this order.
 */
namespace VisitorAnalyzer.Test
{
	using System;
	using AnalyzerFx.Analyzer;
	using AnalyzerFx.Predicates;
	using AnalyzerFx.Reporting;
	using AnalyzerFx.Types;
	using Microsoft.CodeAnalysis;

	internal class FormConfig : AnalysisExecuter
	{
		public FormConfig(Analysis analysis) : base(analysis)
		{
		}

		protected override void Configuration()
		{
			var intern = analysis.FetchInterfaces().Filter(new IsType(new NamedType("IForm"))).FoundSingle("INTERFACE");

			// Without the interface the later type filters have nothing to match against, so the
			// run stops with a RuleException.
			if (intern is null)
			{
				throw new RuleException("Task solution requires interface but none can be found");
			}

			var intBaseClass = analysis.FetchClasses().Filter(new HasNoBase()).Filter(new HasInterface(new DeclarationType(intern))).FoundSingle("INTERN_BASE");

			// The abstractness check reads the class stored under INTERN_BASE by the previous
			// step.
			analysis.FetchLabel("INTERN_BASE").Assess(new IsAbstract());

			if (intBaseClass is not null)
			{
				var str = new CSharpType(typeof(string));
				var categoryMethod = analysis.FetchGetterOrMethodOfClass(intBaseClass).Filter(new And(new IsAbstract(), new Or(new MethodReturnsType(str), new PropGetsType(str)))).FoundSingle("CATEGORY_METHOD");

				// A return type of either double or int counts as the area member.
				var numChoice = new ChoiceType(new TypeProxy[] {new CSharpType(typeof(double)), new CSharpType(typeof(int))});
				var areaMethod = analysis.FetchGetterOrMethodOfClass(intBaseClass).Filter(new And(new IsAbstract(), new Or(new MethodReturnsType(numChoice), new PropGetsType(numChoice)))).FoundSingle("AREA_ACCESS");

				var classes = analysis.FetchClasses().Filter(new HasBase(new DeclarationType(intBaseClass)));

				// A missing member is only printed to the console, and the override check for it
				// is skipped.
				if (areaMethod is not null)
				{
					classes.Assess(new OverridesGetterOrMethod(areaMethod));
				}
				else
					System.Console.WriteLine("Area not found !!!!");

				if (categoryMethod is not null)
				{
					classes.Assess(new OverridesGetterOrMethod(categoryMethod));
				}
				else
					System.Console.WriteLine("Category not found !!!!");
			}

			var textBoxClasses = analysis.FetchClasses().Filter(new HasBase(new DefinitionType("Controls.Textbox"))).Filter(new HasInterface(new DeclarationType(analysis.Fetch("INTERFACE")))).FoundSingle("EXTERN_BASE");

			var collectorClasses = analysis.FetchClasses().Filter(new CollectsType(new DeclarationType(analysis.Fetch("INTERFACE")))).FoundSingle("COLLECTOR");

			analysis.FetchLabel("COLLECTOR").Assess(new LoopsCollection(new DeclarationType(analysis.Fetch("INTERFACE"))));
		}
	}
}
