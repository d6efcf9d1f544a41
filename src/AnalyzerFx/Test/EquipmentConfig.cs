using AnalyzerFx.Analyzer;
using AnalyzerFx.Predicates;
using AnalyzerFx.Types;

namespace AnalyzerFx.Test
{
    [TaskQualifier("Equipment")]
    public class EquipmentConfig : AnalysisExecuter
    {
        public EquipmentConfig(Analysis analysis)
            : base(analysis)
        {
        }

        protected override void Configuration()
        {
            // Try to find the preexisting equipment interface.
            var found = this.analysis.FetchInterfaces().FoundSingle();
            // Every later step depends on this interface, so its absence stops the configuration.
            if (found == null)
            {
                throw new RuleException("Solution has to contain at least one interface to be assessed");
            }
            var IEquipment = new DeclarationType(found);

            var classes = this.analysis.FetchClasses();

            // Try to find the preexisting old implementation.
            var oldBaseClass = classes
                                .Filter(new HasNoBase())
                                .Filter(new HasInterface(IEquipment))
                                .FoundSingle("BASE");
            if (oldBaseClass != null)
            {
                // This label must be the same as the one given to FoundSingle above, or the
                // assessment reads a different label.
                this.analysis.FetchLabel("BASE")
                               .Assess(new IsAbstract());

                // Try to find a method or property getter that returns a string.
                var stringType = new CSharpType(typeof(string));
                var stringMethod = this.analysis.FetchGetterOrMethodOfClass(oldBaseClass)
                                            .Filter(new And(new IsAbstract(), new Or(new MethodReturnsType(stringType), new PropGetsType(stringType))))
                                            .FoundSingle();
                // Overrides are assessed only when the abstract string member was found.
                if (stringMethod != null)
                {
                    // Assess overrides.
                    classes.Filter(new HasBase(new DeclarationType(oldBaseClass)))
                             .Assess(new OverridesGetterOrMethod(stringMethod));
                }
            }

            // Try to find the new base
            var newBaseClass = classes
                                 .Filter(new HasBase(new DefinitionType("OldEquipment.DisplayBase")))
                                 .Filter(new HasInterface(IEquipment))
                                 .FoundSingle();

            // Try to find arrays/collections of IEquipment and make sure they are iterated through in loops.
            classes
                .Filter(new CollectsType(IEquipment))
                .Assess(new LoopsCollection(IEquipment))
                .FoundSingle();
        }
    }
}
