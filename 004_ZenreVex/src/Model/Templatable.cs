using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// A style of a cell (a font, a background, a border): either a value of its own or a copy of
    /// a saved template, which keeps the template's id.
    /// </summary>
    [ProtoContract]
    public class Templatable<T> where T : class
    {
        public Templatable()
        {
        }

        public Templatable(T customValue)
        {
            CustomValue = customValue;
        }

        public Templatable(Template<T> template)
        {
            Template = template;
        }

        [ProtoMember(1)]
        public T CustomValue { get; set; }

        [ProtoMember(2)]
        public Template<T> Template { get; set; }

        /// <summary>
        /// The value that applies: the template's when there is one.
        /// </summary>
        public T Value => Template != null ? Template.Value : CustomValue;

        public bool IsValid()
        {
            return Value != null;
        }
    }

    /// <summary>
    /// The background of a table cell: a colour as WPF reads it.
    /// </summary>
    [ProtoContract]
    public class CellBackground
    {
        public static CellBackground Default => new CellBackground { Background = "Transparent" };

        [ProtoMember(1)]
        public string Background { get; set; }
    }

    /// <summary>
    /// The border of table cells: its width and colour.
    /// </summary>
    [ProtoContract]
    public class BorderOptions
    {
        [ProtoMember(1)]
        public double EdgeValue { get; set; }

        [ProtoMember(2)]
        public string BorderBrush { get; set; }
    }
}
