/*
 * Writes the demo text onto the preview and, when the context carries one, onto the extra image
 * too.
 */
using Mars.Common.Tools;
using Mars.inPhoto.Core.Processing;

namespace Mars.inPhoto.Core.Processors
{
    public class DemoTextProcessor : ProcessorBase
    {
        public string Text { get; set; }

        #region Overrides of ProcessorBase

        public override void Process(ProcessorContext context)
        {
            context.Preview.DrawDemoText(Text);
            var extra = context.Extra;
            if (extra == null)
                return;
            extra.DrawDemoText(Text);
        }

        #endregion
    }
}
