/*
 * Bit flags for comment trivia kinds, with one bit each so values combine with bitwise OR and can
 * be tested by masking. All sets all five bits, giving 31.
 */
using System;
 
namespace AnalyzerFx.Helpers
{
    [Flags]
    public enum CommentKind
    {
        SingleLineCommentTrivia = 1 << 0,
        MultiLineCommentTrivia = 1 << 1,
        SingleLineDocumentationCommentTrivia = 1 << 2,
        MultiLineDocumentationCommentTrivia = 1 << 3,
        DocumentationCommentExteriorTrivia = 1 << 4,
        All = 
        SingleLineCommentTrivia 
        | MultiLineCommentTrivia 
        | SingleLineDocumentationCommentTrivia 
        | MultiLineDocumentationCommentTrivia
        | DocumentationCommentExteriorTrivia
    }

}
