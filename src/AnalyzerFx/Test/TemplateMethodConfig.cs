/*
 * Configures a template method check. It finds the single class named TimedOperations and assesses
 * its template methods with IsTemplateMethod. It then assesses classes directly derived from that
 * class with CompletesTemplateMethod over the resulting group.
 */
using AnalyzerFx.Analyzer;
using AnalyzerFx.Predicates;
using AnalyzerFx.Types;

namespace AnalyzerFx.Test
{
    public class TemplateConfig : AnalysisExecuter
    {
        public TemplateConfig(Analysis analysis)
            : base(analysis)
        {
        }

        protected override void Configuration()
        {
            var classes = this.analysis.FetchClasses();
            var templateClass = classes.Filter(new IsType(new NamedType("TimedOperations")))
                .FoundSingle();

            var templateMethodGrp = this.analysis.FetchMethodOfClass(templateClass)
                .Filter(new IsTemplateMethod())
                .Assess(new IsTemplateMethod());

            classes.Filter(new HasBase(new DeclarationType(templateClass)))
                .Assess(new CompletesTemplateMethod(templateMethodGrp));
        }
    }
}
