/*
 * Holds one parsed command line: the uppercased name, the remaining tokens as a list and as
 * rejoined text, and the raw line. SubProcessServer.ParseCommand fills it for Execute.
 */
using System.Collections.Generic;

namespace Wj
{
   public class SubProcessCommand
   {
        private string name;
        private List<string> arguments;
        private string line;
        /// <summary>
        /// The tokens after the name, joined with the separator from SJ0.Q903(902).
        /// </summary>
        private string argumentText;

        public string GetName() => this.name;

        public void SetName(string value) => this.name = value;

        public List<string> GetArguments() => this.arguments;

        public void SetArguments(List<string> value) => this.arguments = value;

        public string GetLine() => this.line;

        public void SetLine(string value) => this.line = value;

        public string GetArgumentText() => this.argumentText;

        public void SetArgumentText(string value) => this.argumentText = value;
   }
}
