/*
 * Builds a reply from a code plus optional message text and format arguments. ToString renders it
 * either by looking Text up as a resource key in the chosen culture or by using Text directly as
 * the format string. WithArguments and WithCulture return the same instance, so they can be
 * chained. SubProcessServer.Send(SubProcessReply) sends the rendered string.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Resources;

namespace Wj
{
  public class SubProcessReply
  {
        private string code;
        private string text;
        private bool isFinal;
        private List<object> arguments;
        private CultureInfo culture;
        private ResourceManager resources;

        public string GetCode() => this.code;

        public void SetCode(string value) => this.code = value;

        public string Text
        {
            get => this.text;
            set => this.text = value;
        }

        public bool IsFinal() => this.isFinal;

        public void SetFinal(bool value) => this.isFinal = value;

        public List<object> GetArguments() => this.arguments;

        public void SetArguments(List<object> value) => this.arguments = value;

        public CultureInfo Culture
        {
            get => this.culture;
            set => this.culture = value;
        }

        public ResourceManager GetResources() => this.resources;

        public void SetResources(ResourceManager value) => this.resources = value;

        /// <summary>
        /// Replaces rather than appends: earlier arguments are cleared first. This needs a non-null
        /// list, which the constructor supplies.
        /// </summary>
        public SubProcessReply WithArguments(params object[] data)
        {
            this.GetArguments().Clear();
            this.GetArguments().AddRange((IEnumerable<object>)data);
            return this;
        }

        public SubProcessReply WithCulture(CultureInfo value)
        {
            this.Culture = value;
            return this;
        }

        public SubProcessReply()
        {
            this.SetArguments(new List<object>());
        }

        public override string ToString()
        {
            // A missing culture is set to the current culture and kept on the instance, so later
            // calls reuse it.
            if (this.Culture == null)
                this.Culture = CultureInfo.CurrentCulture;
            // Resources take priority over Text, which is then used as the resource key. The code
            // and the formatted message are joined by the SJ0.Q903(902) separator.
            if (this.GetResources() != null)
                return this.GetCode() + SJ0.Q903(902) + string.Format(this.GetResources().GetString(this.Text, this.Culture), this.GetArguments().ToArray());
            if (this.Text != null)
                return this.GetCode() + SJ0.Q903(902) + string.Format(this.Text, this.GetArguments().ToArray());
            // With neither resources nor text, only the code is returned and any arguments are
            // ignored.
            return this.GetCode();
        }
    }
}
