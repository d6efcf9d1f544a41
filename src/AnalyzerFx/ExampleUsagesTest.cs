/*
 * Configures a check that looks for the single interface named EmptyInterface and then for the
 * single class that implements that interface.
 */
using AnalyzerFx.Analyzer;
using AnalyzerFx.Predicates;
using AnalyzerFx.Reporting;
using AnalyzerFx.Types;
using Microsoft.CodeAnalysis;

namespace AnalyzerFx
{
	class HelloConfig : AnalysisExecuter
	{
		public HelloConfig(Analysis analysis) : base(analysis) { }
		
		protected override void Configuration()
		{
			var inter = analysis.FetchInterfaces().Filter(new IsType(new NamedType("EmptyInterface"))).FoundSingle();

			var helloClass = analysis.FetchClasses().Filter(new HasInterface(new DeclarationType(inter))).FoundSingle();
		}



	}

}
