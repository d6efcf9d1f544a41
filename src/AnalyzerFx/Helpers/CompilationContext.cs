/*
 * Wraps a solution and one of its compilations, and lazily gathers every interface and class
 * declaration in the compilation's syntax trees into SGroup instances. Each group is built on
 * first read and then reused, so later changes to the trees are not seen. Project can only be used
 * when the solution holds a single project.
 */
using AnalyzerFx.Analyzer;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using System.Collections.Generic;
using System.Linq;

namespace AnalyzerFx.Helpers
{
    public class CompilationContext
    {
        private SGroup? interfaces;
        private SGroup? classes;

        public Compilation Compilation { get; }
        public Project Project
        {
            get
            {
                // More than one project throws here; with zero projects, Single throws instead.
                if (Solution.Projects.Count() > 1)
                    throw new System.Exception("CompilationContext.Project can only be used if solution has only one project");
                return Solution.Projects.Single();
            }
        }
        public Solution Solution { get; private set; }
        public SGroup Interfaces
        {
            get
            {
                // Built once. DescendantNodes also yields declarations nested inside other types,
                // so nested interfaces are included.
                if (interfaces == null)
                {
                    List<SyntaxNode> nodes = new List<SyntaxNode>();
                    foreach (var tree in Compilation.SyntaxTrees)
                    {
                        nodes.AddRange(tree.GetRoot().DescendantNodes().OfType<InterfaceDeclarationSyntax>());
                    }

                    interfaces = new SGroup(nodes);
                }

                return interfaces;
            }
        }
        public SGroup Classes
        {
            get
            {
                // Same lazy pattern as Interfaces; nested classes are collected along with
                // top-level ones.
                if (classes == null)
                {
                    List<SyntaxNode> nodes = new List<SyntaxNode>();
                    foreach (var tree in Compilation.SyntaxTrees)
                    {
                        nodes.AddRange(tree.GetRoot().DescendantNodes().OfType<ClassDeclarationSyntax>());
                    }

                    classes = new SGroup(nodes);
                }

                return classes;
            }
        }

        private object syncObject = new object();

        public CompilationContext(Solution solution, Compilation compilation)
        {
            this.Solution = solution;
            Compilation = compilation;
        }
    }

}
