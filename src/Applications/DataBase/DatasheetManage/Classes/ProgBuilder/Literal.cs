/*
 * Renders its Content as one line, prefixed with the Indent its parent assigns and ended with
 * CRLF.
 */
namespace ProgBuilder
{
    public class Literal : Segment
    {
        public Literal() { }
        public Literal(string Content)
        {
            this.Content = Content;
        }
        public string Content { get; set; }

        public override string ToString()
        {
            return Indent + Content + "\r\n";
        }
    }
}
