/*
 * Declares the word-set enum, each member labelled by a Description string, and four attributes
 * that can only be placed on fields: a word set, a word name, a syntax string and a dependency.
 * Word set, name and dependency may each be repeated on one field, while syntax may appear at most
 * once.
 */
using System;
using System.ComponentModel;

namespace SharpForth
{
    /// <summary>
    /// The Forth Word Sets a Word belongs to (read by the loader and the SET word).
    /// </summary>
    public enum WordSets
    {
        /// <summary>
        /// The Description string differs from the member name (for example CORE_EXT is labelled
        /// "Core Extensions"), so code that shows a set should read the attribute rather than call
        /// ToString.
        /// </summary>
        [Description("None")]
        NONE,
        [Description("Core")]
        CORE,
        [Description("Core Extensions")]
        CORE_EXT,
        [Description("Legacy")]
        LEGACY,
        [Description("SharpForth")]
        SHARPFORTH,
        [Description("String")]
        STRING,
        [Description("Programming-Tools")]
        TOOLS
    }

    #region Doc Attributes
    /// <summary>
    /// AllowMultiple lets one field be tagged with several word sets, one attribute per set.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class WordSetAttribute : Attribute
    {
        protected WordSets wordset;

        public WordSetAttribute(WordSets wordset)
        {
            this.wordset = wordset;
        }

        public WordSets WordSet
        {
            get { return wordset; }
            set { wordset = value; }
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class WordNameAttribute : Attribute
    {
        protected string word;

        public WordNameAttribute(string Word)
        {
            word = Word;
        }

        public string Word
        {
            get { return word; }
            set { word = value; }
        }
    }

    /// <summary>
    /// AllowMultiple is false, so a second Syntax on the same field fails to compile.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class SyntaxAttribute : Attribute
    {
        protected string syntax;

        public SyntaxAttribute(string Synxtax)
        {
            syntax = Synxtax;
        }

        public string Syntax
        {
            get { return syntax; }
            set { syntax = value; }
        }
    }

    /// <summary>
    /// Each attribute names a single word, so a field with several dependencies carries one
    /// attribute per word.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class DependsAttribute : Attribute
    {
        protected string word;

        public DependsAttribute(string Word)
        {
            word = Word;
        }

        public string Word
        {
            get { return word; }
            set { word = value; }
        }
    }
    #endregion
}
