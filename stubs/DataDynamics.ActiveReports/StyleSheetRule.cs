// Stand-in for the style sheet library of the commercial report engine that part 009 is written against.
namespace DDCssLib
{
    /// <summary>A named css rule; a text box takes Normal, then its ClassName rule (parents first).</summary>
    public class StyleSheetRule
    {
        public StyleSheetRule(string css, string name) : this(css, name, null) { }

        public StyleSheetRule(string css, string name, string parent)
        {
            Css = css;
            Name = name;
            Parent = parent;
        }

        public string Css { get; }
        public string Name { get; }
        public string Parent { get; }
    }
}
