/*
 * Evaluates each predicate class on declarations in one compiled Shapes source inside namespace N.
 * AssertCases gives every predicate the shared compilation as Context before calling Evaluate, and
 * names the condition and node in each failure message. Nodes are found by dotted paths of
 * declared names through Compiled.Node. The tests also cover how And and Or combine results and
 * caches, how evaluation errors are wrapped, and how the type proxies match type symbols.
 */
using AnalyzerFx.Analyzer;
using AnalyzerFx.Predicates;
using AnalyzerFx.Types;

namespace AnalyzerFx.Tests;

[TestClass]
public class PredicateTests
{
    /// <summary>
    /// Circle completes Shape, Half overrides only Area and stays abstract, and Box implements
    /// IShape without Shape. Store, Shelf, Getter and Lambda each reach IShape values differently,
    /// while Plain loops without touching any. Draw calls the abstract Begin and Area, which is
    /// what makes it the template method.
    /// </summary>
    private static readonly Analysis Shapes = Compiled.Analysis("""
        using System.Collections.Generic;
        namespace N
        {
            public interface IShape { double Area(); string Name { get; } }
            public abstract class Shape : IShape
            {
                public abstract double Area();
                public abstract string Name { get; }
                public virtual void Draw() { _ = nameof(Begin); Begin(); Area(); }
                protected abstract void Begin();
            }
            public class Circle : Shape
            {
                public override double Area() => 1;
                public override string Name => "circle";
                protected override void Begin() { }
            }
            public abstract class Half : Shape { public override double Area() => 2; }
            public class Box : IShape { public double Area() => 0; public string Name => "box"; }
            public class Store { List<IShape> shapes; void Each() { foreach (var shape in shapes) shape.Area(); } }
            public class Shelf { IShape[] shapes; void Each() { for (int i = 0; i < shapes.Length; i++) shapes[i].Area(); } }
            public class Getter { IShape Get(int i) => null; void Each() { for (int i = 0; i < 2; i++) Get(i); } }
            public class Lambda { List<IShape> Shapes { get; } void Each() => Shapes.ForEach(shape => shape.Area()); }
            public class Plain { int count; void Each() { for (int i = 0; i < count; i++) { } } }
        }
        """);

    private static void AssertCases(params (string node, Predicate predicate, bool expected)[] cases)
    {
        foreach (var (node, predicate, expected) in cases)
        {
            // Context is set on every case because the same predicate instance can be evaluated
            // again later, as the And and Or instances are.
            predicate.Context = Shapes.Compilation;
            Assert.AreEqual(expected, predicate.Evaluate(Shapes.Node(node)), $"{predicate.Condition} on {node}");
        }
    }

    /// <summary>
    /// Declared after Shapes, since static readonly fields initialize in textual order.
    /// </summary>
    private static readonly TypeProxy IShape = new DeclarationType(Shapes.Node("IShape"));

    [TestMethod]
    public void TypePredicates_TellTypesBasesAndInterfaces()
    {
        // HasInterface is expected false for Circle, which gets IShape only through Shape, so only
        // directly listed interfaces count. Box has no base besides object, so HasNoBase holds for
        // it.
        AssertCases(
            ("Circle", new IsType(new NamedType("Circle")), true),
            ("Box", new IsType(new NamedType("Circle")), false),
            ("Shape", new IsAbstract(), true),
            ("Circle", new IsAbstract(), false),
            ("Circle", new HasBase(new DeclarationType(Shapes.Node("Shape"))), true),
            ("Box", new HasBase(new DeclarationType(Shapes.Node("Shape"))), false),
            ("Box", new HasNoBase(), true),
            ("Circle", new HasNoBase(), false),
            ("Box", new HasInterface(IShape), true),
            ("Circle", new HasInterface(IShape), false));
    }

    [TestMethod]
    public void MemberPredicates_TellReturnTypesOverridesAndTemplateMethods()
    {
        var area = Shapes.Node("Shape.Area");
        var name = Shapes.Node("Shape.Name");
        // The group lists Draw as the template method that CompletesTemplateMethod checks against.
        var templateMethods = new Group { Nodes = { Shapes.Node("Shape.Draw") } };
        // Box.Area implements the interface without override, so it is neither virtual nor an
        // override of Shape.Area. Half overrides Area but not Name, and so does not complete Draw,
        // which also needs Begin.
        AssertCases(
            ("Shape.Draw", new IsVirtual(), true),
            ("Box.Area", new IsVirtual(), false),
            ("Shape.Area", new MethodReturnsType(new CSharpType(typeof(double))), true),
            ("Shape.Draw", new MethodReturnsType(new CSharpType(typeof(double))), false),
            ("Shape.Name", new MethodReturnsType(new CSharpType(typeof(string))), false),
            ("Shape.Name", new PropGetsType(new CSharpType(typeof(string))), true),
            ("Shape.Area", new PropGetsType(new CSharpType(typeof(double))), false),
            ("Circle", new OverridesMethod(area), true),
            ("Box", new OverridesMethod(area), false),
            ("Circle", new OverridesGetter(name), true),
            ("Half", new OverridesGetter(name), false),
            ("Half", new OverridesGetterOrMethod(area), true),
            ("Half", new OverridesGetterOrMethod(name), false),
            ("Shape.Draw", new IsTemplateMethod(), true),
            ("Circle.Area", new IsTemplateMethod(), false),
            ("Circle", new CompletesTemplateMethod(templateMethods), true),
            ("Half", new CompletesTemplateMethod(templateMethods), false));
        // The constructors check the node kind: OverridesMethod needs a method, OverridesGetter
        // needs a property, and a class node is rejected by OverridesGetterOrMethod.
        Assert.ThrowsException<Exception>(() => new OverridesMethod(name));
        Assert.ThrowsException<Exception>(() => new OverridesGetter(area));
        Assert.ThrowsException<Exception>(() => new OverridesGetterOrMethod(Shapes.Node("Box")));
    }

    [TestMethod]
    public void CollectionPredicates_TellCollectionsAndTheLoopsThroughThem()
    {
        // A list field, an array field and a list property all count as collections. Getter has no
        // collection, yet its for loop calling an IShape-returning method still counts as looping
        // one.
        AssertCases(
            ("Store", new CollectsType(IShape), true),
            ("Shelf", new CollectsType(IShape), true),
            ("Lambda", new CollectsType(IShape), true),
            ("Plain", new CollectsType(IShape), false),
            ("Store", new LoopsCollection(IShape), true),
            ("Shelf", new LoopsCollection(IShape), true),
            ("Getter", new LoopsCollection(IShape), true),
            ("Lambda", new LoopsCollection(IShape), true),
            ("Plain", new LoopsCollection(IShape), false));
    }

    [TestMethod]
    public void AndOr_CombineResultsAndCaches()
    {
        var and = new And(new IsAbstract(), new PropGetsType(new CSharpType(typeof(string))));
        var or = new Or(new MethodReturnsType(new CSharpType(typeof(double))), new PropGetsType(new CSharpType(typeof(string))));
        // The And holds only for Shape.Name: Shape.Area is not a property and Circle.Name is not
        // abstract.
        AssertCases(
            ("Shape.Name", and, true),
            ("Shape.Area", and, false),
            ("Circle.Name", and, false),
            ("Shape.Name", or, true));
        // And still holds Shape.Name after its two failing cases, and Or moves to Area after a
        // later success, so the cache keeps the latest successful evaluation.
        Assert.AreEqual("Name", and.Cache.Name);
        Assert.AreEqual("N.Shape.Name", and.Cache.QualifiedName);
        Assert.AreEqual("Name", or.Cache.Name);
        AssertCases(("Shape.Area", or, true));
        Assert.AreEqual("Area", or.Cache.Name);
        AssertCases(("Shape.Draw", or, false));
        // Condition joins the operands' own condition texts with "and" or "or".
        Assert.AreEqual("Abstract and \"Has a property getter of type System.String", and.Condition);
        Assert.AreEqual("Returns a System.Double type or \"Has a property getter of type System.String", or.Condition);
        // Merging caches that carry different names throws.
        Assert.ThrowsException<Exception>(() => ResultCache.Merge(new ResultCache { Name = "A" }, new ResultCache { Name = "B" }));
    }

    [TestMethod]
    public void Evaluate_WrapsFailuresUnlessSafeEvaluationIsOn()
    {
        var noContext = new IsAbstract();
        var wrongNode = new HasBase(IShape) { Context = Shapes.Compilation };

        // Evaluating without a Context fails with an EvaluationException whose inner message
        // mentions "without context".
        StringAssert.Contains(Assert.ThrowsException<EvaluationException>(() => noContext.Evaluate(Shapes.Node("Shape"))).InnerException!.Message, "without context");
        // HasBase on an interface node fails with an InvalidCastException wrapped in
        // EvaluationException. With SafeEvaluationOn set, the same failure yields false.
        Assert.IsInstanceOfType<InvalidCastException>(Assert.ThrowsException<EvaluationException>(() => wrongNode.Evaluate(Shapes.Node("IShape"))).InnerException);
        wrongNode.SafeEvaluationOn = true;
        Assert.IsFalse(wrongNode.Evaluate(Shapes.Node("IShape")));
    }

    [TestMethod]
    public void TypeProxies_MatchTypeSymbols()
    {
        var shape = Shapes.Compilation.GetTypeByMetadataName("N.Shape")!;
        var @string = Shapes.Compilation.GetSpecialType(SpecialType.System_String);
        var choice = new ChoiceType(new TypeProxy[] { new CSharpType(typeof(int)), new NamedType("Shape") });

        // NamedType compares the simple name, so "N.Shape" does not match, while DefinitionType
        // below needs the full metadata name.
        Assert.IsTrue(new NamedType("Shape").Matches(shape));
        Assert.IsFalse(new NamedType("N.Shape").Matches(shape));
        Assert.IsTrue(new CSharpType(typeof(string)).Matches(@string));
        Assert.IsFalse(new CSharpType(typeof(int)).Matches(@string));
        // CSharpType(object) does not match Shape, so no base types are searched.
        Assert.IsFalse(new CSharpType(typeof(object)).Matches(shape));
        // ChoiceType matches when any choice matches and prints the choices joined by " or ".
        Assert.IsTrue(choice.Matches(shape));
        Assert.IsFalse(choice.Matches(@string));
        Assert.AreEqual("System.Int32 or Shape", choice.ToString());
        Assert.IsTrue(new DeclarationType(Shapes.Node("Shape")).Matches(shape));
        // A DeclarationType built from a method node matches no type and prints "Not type".
        Assert.IsFalse(new DeclarationType(Shapes.Node("Shape.Area")).Matches(shape));
        Assert.AreEqual("Not type", new DeclarationType(Shapes.Node("Shape.Area")).ToString());
        Assert.IsTrue(new DefinitionType("N.Shape").Matches(shape));
        Assert.IsFalse(new DefinitionType("Shape").Matches(shape));
    }
}
