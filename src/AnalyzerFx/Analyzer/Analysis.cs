using AnalyzerFx.Reporting;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;

namespace AnalyzerFx.Analyzer;

/// <summary>
/// Analysis keeps track of analysis logs and the project that was loaded and analyzed
/// </summary>
public class Analysis{
    
    /// <summary>
    /// Labels map to nodes stored by LabelNode. A label can be stored only once, because Add throws
    /// on a duplicate key.
    /// </summary>
    public Dictionary<string, SyntaxNode> Cache = new();

    /// <summary>
    /// Reports are kept in the order they are added.
    /// </summary>
    public List<Report> AnalysisReport =  new List<Report>();

    /// <summary>
    /// Loaded project stored as a Compilation.
    /// Compilation contains nodes which are syntax trees and semantic model for further analysis.
    /// </summary>
    public Compilation Compilation;
        
    /// <summary>
    /// PATH: Csproj path, the project path that compilation was done from.
    /// </summary>
    public String Path;

    /// <summary>
    /// Task class name that gives context to each report.
    /// </summary>
    public String TaskContext;

    /// <summary>
    /// Labels the syntaxNode to be referenced later in the future.
    /// </summary>
    /// <param name="key">Must be unique.</param>
    /// <param name="node"></param>
    public void LabelNode(string key, SyntaxNode node)
    {
        // Dictionary.Add throws ArgumentException when the key already exists, so a label cannot
        // be reused within one Analysis.
        Cache.Add(key, node);
    }
    
    /// <summary>
    /// Logs the report straight to the analysis log. (form and conclusion of a test checkpoint)
    /// </summary>
    /// <param name="report"></param>
    public void Report(Report report)
    {
        AnalysisReport.Add(report);
    }

    public void ReportSimpleSuccess(string conditionMessage)
    {
        AnalysisReport.Add(SimpleReport.CreateForSuccess(conditionMessage, TaskContext));
    }

    public void ReportSimpleFailure(string conditionMessage)
    {
        AnalysisReport.Add(SimpleReport.CreateForFailure(conditionMessage, TaskContext));
    }

    public void ReportSimpleInconclusive(string conditionMessage)
    {
        // The fixed prefix ends in a colon, so the message reads "...inconclusive:" followed
        // directly by the condition text.
        AnalysisReport.Add(SimpleReport.CreateForInconclusive(inconclusiveMessagePart + conditionMessage, TaskContext));
    }

    public void ReportSimpleIndicator(string conditionMessage)
    {
        AnalysisReport.Add(SimpleReport.CreateForIndicator(conditionMessage, TaskContext));
    }

    public void ReportSimple(bool success, string conditionMessage)
    {
        AnalysisReport.Add(SimpleReport.Create(success, conditionMessage, TaskContext));
    }

    private const string inconclusiveMessagePart = "The following condition is met in multiple places, the result is inconclusive:";
    
    /// <summary>
    /// When inconclusiveCondition is true, success is ignored and the report is created with a null
    /// outcome and the inconclusive message.
    /// </summary>
    public void ReportSimple(bool inconclusiveCondition, string inconclusiveMessage, bool success,
        string conditionMessage)
    {
        AnalysisReport.Add(SimpleReport.Create(inconclusiveCondition ? null : success,
            inconclusiveCondition ? inconclusiveMessage : conditionMessage, TaskContext));
    }

    /// <summary>
    /// Returns the single item from a collection if succesful, and adds a report on the content of the collection
    /// </summary>
    /// <param name="items">The items to inspect and Report Back on</param>
    /// <param name="reportString">The string to prepend to the reportstring about inconclusiveness</param>
    /// <typeparam name="T">The type to inspect and return as single item or none</typeparam>
    /// <returns></returns>
    public T? GetSingle_AddReport<T>(ICollection<T> items, String reportString, bool notFoundIsSuccess = false) where T: class
    {
        // Worked cases: 0 items gives a failure, or a success prefixed "[Non-mandatory condition]"
        // when notFoundIsSuccess is set. 1 item gives a success. 2 or more items give an
        // inconclusive report with the prefixed message.
        ReportSimple(items.Count > 1, inconclusiveMessagePart + reportString, notFoundIsSuccess || items.Count == 1, notFoundIsSuccess ? "[Non-mandatory condition]" + reportString : reportString);
        // Count is tested first because SingleOrDefault throws on more than one item. Both zero
        // items and several items return null, so only the report tells them apart.
        return items.Count > 1 ? default(T) : items.SingleOrDefault();
    }

    /// <summary>
    /// Fetches a particular syntax node for use.
    /// </summary>
    /// <param name="key">Unique key for data requested.</param>
    /// <returns></returns>
    public SyntaxNode Fetch(string key)
    {
        // Throws KeyNotFoundException for a key that was never labeled.
        return Cache[key];
    }

    /// <summary>
    /// Fetches the single item in the group labeled as Xs as a group of type Xs.
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public Group FetchLabel(string key)
    {
        //will fetch the single item in new group of type xs.
        return new Group(key){ Nodes = { Cache[key] }, Origin = this };
    }

    /// <summary>
    /// Returns all ClassDeclarationSyntax for the .cs files in a .csProj
    /// </summary>
    /// <returns></returns>
    public ClassDeclarationSyntax[] GetClasses()
    {
        var classDeclarations = new List<ClassDeclarationSyntax>();

        foreach (var tree in Compilation.SyntaxTrees)
        {
            // DescendantNodes also reaches nested classes, so a nested class appears alongside the
            // class that contains it.
            var _classDeclarations = tree.GetRoot()
                .DescendantNodes()
                .OfType<ClassDeclarationSyntax>();
            classDeclarations.AddRange(_classDeclarations);
        }

        // Classes are ordered by syntax tree, then by position in the file.
        return classDeclarations.ToArray();
    }
    
    /// <summary>
    /// Returns all InterfaceDeclarationSyntax for the .cs files in a .csProj
    /// </summary>
    /// <returns></returns>
    public InterfaceDeclarationSyntax[] GetInterfaces()
    {
        var interfaceDeclarations = new List<InterfaceDeclarationSyntax>();

        foreach (var tree in Compilation.SyntaxTrees)
        {
            var _interfaceDeclarations = tree.GetRoot()
                .DescendantNodes()
                .OfType<InterfaceDeclarationSyntax>();
            interfaceDeclarations.AddRange(_interfaceDeclarations);
        }

        return interfaceDeclarations.ToArray();
    }

    public static class GroupDescriptions
    {
        public const string Class = "Class";
        public const string Interface = "Interface";
        public const string Method = "Method";
    }

    /// <summary>
    /// Fetches all of the project's classes and labels the group as a group obtained.
    /// </summary>
    /// <returns></returns>
    public Group FetchClasses()
    {
        var classDeclarations = new List<SyntaxNode>();

        foreach (var tree in Compilation.SyntaxTrees)
        {
            classDeclarations.AddRange(tree.GetRoot()
                .DescendantNodes()
                .OfType<ClassDeclarationSyntax>()); 
        }

        // The description string matches GroupDescriptions.Class.
        return new Group("Class") { Nodes = classDeclarations, Origin = this };
    }

    public Group FetchInterfaces()
    {
        var syntaxNodes = new List<SyntaxNode>();

        foreach (var tree in Compilation.SyntaxTrees)
        {


            syntaxNodes.AddRange(tree.GetRoot()
                .DescendantNodes()
                .OfType<InterfaceDeclarationSyntax>());
        }
        return new Group("Interface") { Nodes = syntaxNodes, Origin = this };
    }

    public Group FetchUnnestedInterfaces()
    {
        var syntaxNodes = new List<SyntaxNode>();

        foreach (var tree in Compilation.SyntaxTrees)
        {

            var root = tree.GetRoot();

            // Only interfaces at file level or directly inside a namespace are taken. Interfaces
            // nested in types, or in a namespace inside another namespace, are skipped.
            syntaxNodes.AddRange(root
                .ChildNodes().OfType<InterfaceDeclarationSyntax>());
            
            // BaseNamespaceDeclarationSyntax covers both block and file-scoped namespace
            // declarations.
            foreach (var namespaceNode in root
                .ChildNodes().OfType<BaseNamespaceDeclarationSyntax>())
            {
                syntaxNodes.AddRange(namespaceNode.ChildNodes().OfType<InterfaceDeclarationSyntax>());
            }
        }
        return new Group("Interface") { Nodes = syntaxNodes, Origin = this };
    }

    /// <summary>
    /// Fetches all methods in a class
    /// </summary>
    /// <param name="node">The class node to fetch methods of</param>
    /// <returns></returns>
    public Group FetchMethodOfClass(SyntaxNode node) {
        var methodDeclarations = new List<SyntaxNode>();
        // Methods of nested types are included. Local functions are LocalFunctionStatementSyntax
        // nodes, so they are not included.
        methodDeclarations.AddRange(node.DescendantNodes()
            .OfType<MethodDeclarationSyntax>());
        return new Group("Method") { Nodes = methodDeclarations.ToList(), Origin = this };
    }
    
    /// <summary>
    /// Fetches all methods and getter methods in a class
    /// </summary>
    /// <param name="node">The class node to fetch methods of</param>
    /// <returns></returns>
    public Group FetchGetterOrMethodOfClass(SyntaxNode node) {
        var methodDeclarations = new List<SyntaxNode>();
        methodDeclarations.AddRange(node.DescendantNodes()
            .OfType<MethodDeclarationSyntax>());
        // The expression body is tested first because an expression-bodied property such as "int X
        // => 1;" has no AccessorList. The short-circuit keeps AccessorList from being read as
        // null.
        methodDeclarations.AddRange(node.DescendantNodes()
            .OfType<PropertyDeclarationSyntax>()
            .Where(property => property.ExpressionBody != null ||
                               property.AccessorList.Accessors.Any(accessor => accessor.Kind() == SyntaxKind.GetAccessorDeclaration)));
        return new Group("Method") { Nodes = methodDeclarations.ToList(), Origin = this };
    }
    
    
}
