/*
 * Annotations controller for previews that keeps at most one finished annotation of each concrete
 * type. It runs on a ListBox of its own that is not shown anywhere.
 */
namespace Mars.inPhoto.Core.Overlay.Annotations
{
    using System.Linq;
    using System.Windows.Forms;

    public class PreviewAnnotationsController : AnnotationsController
    {
        public PreviewAnnotationsController() : base(new ListBox())
        {
        }

        protected override void Completed()
        {
            var completeState = this.CurrentAnnotation.Complete();
            if (completeState == Annotation.CreationState.Complete)
            {
                // A newly completed annotation replaces an existing one of the same runtime type
                // instead of being added beside it.
                var existingAnnotation = this.Annotations.FirstOrDefault(a => a.GetType() == this.CurrentAnnotation.GetType());
                if (existingAnnotation != null)
                    this.Annotations.Remove(existingAnnotation);
                this.Annotations.Add(this.CurrentAnnotation);
            }
            else
            {
                // Called without force, so an annotation that asks to continue is discarded rather
                // than kept open.
                this.CurrentAnnotation = null;
            }

            this.DoRefresh();
            this.OnAnnotationCompleted();
        }
    }
}
