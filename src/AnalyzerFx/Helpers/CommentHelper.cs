/*
 * Counts comment trivia across every syntax tree of a compilation. Trees whose file name matches
 * an excluded name are skipped, and only trivia whose kind is selected in the CommentKind flags is
 * counted.
 */
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using System.IO;
using System.Linq;

namespace AnalyzerFx.Helpers
{
    public static class CommentHelper
    {
        /// <summary>
        /// Exclusion compares only the file name, ignoring directory and case: excluding
        /// "program.cs" drops a tree at src/App/Program.cs. With no excluded names, every tree is
        /// scanned.
        /// </summary>
        public static int GetCommentCount(Compilation compilation, CommentKind commentKind, params string[] excludeSourceFiles)
        {
            return compilation.SyntaxTrees
                .Where(tree => !excludeSourceFiles.Any(excludeFile =>
                    Path.GetFileName(tree.FilePath).Equals(excludeFile, System.StringComparison.InvariantCultureIgnoreCase)))
                .SelectMany(t => t.GetRoot().DescendantTrivia().Where(triv =>
                {
                    // Each flag is tested on its own, so a combined value such as single-line plus
                    // multi-line keeps both kinds. A trivia is counted once, however many flags it
                    // satisfies.
                    if (commentKind.HasFlag(CommentKind.SingleLineCommentTrivia))
                        if (triv.IsKind(SyntaxKind.SingleLineCommentTrivia))
                            return true;

                    if (commentKind.HasFlag(CommentKind.MultiLineCommentTrivia))
                        if (triv.IsKind(SyntaxKind.MultiLineCommentTrivia))
                            return true;

                    if (commentKind.HasFlag(CommentKind.SingleLineDocumentationCommentTrivia))
                        if (triv.IsKind(SyntaxKind.SingleLineDocumentationCommentTrivia))
                            return true;

                    if (commentKind.HasFlag(CommentKind.MultiLineDocumentationCommentTrivia))
                        if (triv.IsKind(SyntaxKind.MultiLineDocumentationCommentTrivia))
                            return true;

                    if (commentKind.HasFlag(CommentKind.DocumentationCommentExteriorTrivia))
                        if (triv.IsKind(SyntaxKind.DocumentationCommentExteriorTrivia))
                            return true;

                    return false;
                })).Count();
        }
    }
}
