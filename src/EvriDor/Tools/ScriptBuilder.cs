/*
 * Builds C# source text line by line for DataClassCreator. Each line is written at the current
 * Indent level (four spaces a level) and, when asked, ends with a semicolon. WriteCurlyBrackets
 * writes an opening brace at the current level and remembers that level; ToString closes every
 * brace still open, innermost first, each at the level where it was opened.
 */
using System.Collections.Generic;
using System.Text;

namespace EvriDor.Tools
{
    public class ScriptBuilder
    {
        private StringBuilder builder = new StringBuilder();

        /// <summary>
        /// Indent levels of the braces opened by WriteCurlyBrackets and not yet closed.
        /// </summary>
        private Stack<int> openBracketIndents = new Stack<int>();

        /// <summary>
        /// 当前缩进层级
        /// </summary>
        public int Indent { get; set; }

        /// <summary>
        /// 写入一行
        /// </summary>
        /// <param name="code">代码</param>
        /// <param name="withSemicolon">是否以分号结尾</param>
        public void WriteLine(string code, bool withSemicolon)
        {
            AppendLine(Indent, withSemicolon ? code + ";" : code);
        }

        /// <summary>
        /// 写入左花括号，对应的右花括号在 ToString 时补全
        /// </summary>
        public void WriteCurlyBrackets()
        {
            AppendLine(Indent, "{");
            openBracketIndents.Push(Indent);
        }

        public override string ToString()
        {
            StringBuilder script = new StringBuilder(builder.ToString());
            foreach (int indent in openBracketIndents)
            {
                script.Append(new string(' ', indent * 4)).Append('}').Append('\n');
            }
            return script.ToString();
        }

        private void AppendLine(int indent, string line)
        {
            builder.Append(new string(' ', indent * 4)).Append(line).Append('\n');
        }
    }
}
