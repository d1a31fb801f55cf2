/*
 * Checks how Exceptional renders and searches a chain of exceptions linked by InnerException,
 * using a two-link tree of an Exceptional.Exception wrapping an Exceptional.UserException. Log
 * messages quote every message and join them outer to inner, the UI message keeps only the
 * innermost, and the search returns the outermost link of a requested type.
 */
using System;
using Xunit;

namespace RALMEDEX.Utilities.Tests
{
    public class ExceptionalTests
    {
        private static readonly Exception Tree =
            new Exceptional.Exception("outer failed", new Exceptional.UserException("inner failed"));

        [Fact]
        public void LogMessageJoinsTheTreeWithBecauseAndUiMessageKeepsTheInnermost()
        {
            string log = Exceptional.GenerateLogMessageFromExceptionTree(Tree);
            Assert.Equal("'outer failed' because\n'inner failed'", log);
            // Passing false joins the links on one line with " because : " in place of the line
            // break.
            Assert.Equal("'outer failed' because : 'inner failed'", Exceptional.GenerateLogMessageFromExceptionTree(Tree, false));
            Assert.Equal("inner failed", Exceptional.GenerateUIMessageFromExceptionTree(Tree));
            Assert.Equal("'alone'", Exceptional.GenerateMessageFromExceptionTree(new Exception("alone")));
            // A null tree gives an empty string rather than throwing.
            Assert.Equal("", Exceptional.GenerateMessageFromExceptionTree(null));
        }

        [Fact]
        public void TreeWalkFindsTheOutermostLinkOfAType()
        {
            Assert.Same(Tree.InnerException, Exceptional.ExtractFirstExceptionOfTypeFromExceptionTree<Exceptional.UserException>(Tree));
            // Tree itself is found for ApplicationException, so Exceptional.Exception derives from
            // it and the outer link is returned first.
            Assert.Same(Tree, Exceptional.ExtractFirstExceptionOfTypeFromExceptionTree<ApplicationException>(Tree));
            Assert.Null(Exceptional.ExtractFirstExceptionOfTypeFromExceptionTree<ArgumentException>(Tree));
            Assert.True(Exceptional.ExceptionTreeContainsUserException(Tree));
            // The inner link's InnerException is null, and a null tree holds no UserException.
            Assert.False(Exceptional.ExceptionTreeContainsUserException(Tree.InnerException.InnerException));
        }

        [Fact]
        public void NestedExceptionTypesAreTheirOwn()
        {
            var tree = new ExceptionalForm.Exception("form",
                new ExceptionalUserControl.Exception("control",
                    new ExceptionalDictionary<int, string>.Exception("dictionary",
                        new ExceptionalList<int>.Exception("list"))));
            Assert.Equal("list", Exceptional.ExtractFirstExceptionOfTypeFromExceptionTree<ExceptionalList<int>.Exception>(tree).Message);
            Assert.Equal("dictionary", Exceptional.ExtractFirstExceptionOfTypeFromExceptionTree<ExceptionalDictionary<int, string>.Exception>(tree).Message);
            Assert.Equal("control", Exceptional.ExtractFirstExceptionOfTypeFromExceptionTree<ExceptionalUserControl.Exception>(tree).Message);
            Assert.Null(Exceptional.ExtractFirstExceptionOfTypeFromExceptionTree<ExceptionalList<string>.Exception>(tree));
            // The nested Exception types of ExceptionalForm, ExceptionalUserControl,
            // ExceptionalDictionary and ExceptionalList are not Exceptional.Exception, and each
            // generic instantiation is a type of its own.
            Assert.Null(Exceptional.ExtractFirstExceptionOfTypeFromExceptionTree<Exceptional.Exception>(tree));
        }
    }
}
