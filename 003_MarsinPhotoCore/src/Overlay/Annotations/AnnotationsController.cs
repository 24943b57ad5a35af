/*
 * Routes mouse input for the annotation tools through a MouseDragController: a press starts or
 * resumes the current annotation, a drag extends it, and release or a right-click completes it.
 * Completed annotations go into the Annotations list and the ListBox at the same time, so a
 * ListBox index can be used directly in Annotations. Picking an item in the ListBox makes that
 * annotation the current one, and DrawOverlay paints the list with the current annotation on top.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reactive.Linq;
using System.Windows.Forms;
using Mars.Common.Controls;
using Mars.Common.Tools;

namespace Mars.inPhoto.Core.Overlay.Annotations {

	public class AnnotationsController : IInteractionController {

		#region events
		/// <summary>
		/// Each event starts with an empty handler, so it can be raised without a null check.
		/// </summary>
		public event Action<Cursor> SetCursor = _ => { };
		public event Action Refresh = () => { };
		public event Action<Maybe<Annotation>> CurrentAnnotationChanged = _ => { };
		public event Action AnnotationCompleted = () => { };
		#endregion

		/// <summary> ListBox that shows list of all annotations. </summary>
		private readonly ListBox listBox;

		private readonly MouseDragController dragController;
		private readonly MouseDragController.Adapter adapter = new MouseDragController.Adapter();


		#region Annotations properties

		/// <summary> List of annotations. </summary>
		public List<Annotation> Annotations { get; } = new List<Annotation>();

		public Converter Converter { get; set; } = new Converter();

		public Annotation CurrentAnnotation { get; protected set; }

		private bool AnnotationToolSelected { get { return createAnnotation != null; } }

		/// <summary>
		/// Factory for the selected tool; while it is null, no drag can start a new annotation.
		/// </summary>
		private Func<Annotation> createAnnotation;

		#endregion Annotations properties


		public AnnotationsController( ListBox listBox ) {
			this.listBox = listBox;
			listBox.SelectedIndexChanged += ( s, e ) => UpdateCurrentAnnotation();

			dragController = new MouseDragController(
				adapter,
				CanStartAnnotation,
				Started,
				Dragging,
				Completed
			);
			// A right-click during a drag is ignored, so it cannot complete an annotation that is
			// still being dragged.
			adapter.MouseClick
				.Where( _ => !dragController.IsDragging )
				.Where( e => e.Button == MouseButtons.Right )
				.Subscribe( _ => OnMouseRightClick() );
		}

		private void UpdateCurrentAnnotation() {
			if ( CurrentAnnotation != null ) {
				CurrentAnnotation.Select( false );
			}
			// The index maps into Annotations because Completed and DeleteCurrentAnnotation always
			// change both lists at the same position.
			if ( listBox.SelectedIndex >= 0 ) {
				CurrentAnnotation = Annotations[listBox.SelectedIndex];
			} else {
				CurrentAnnotation = null;
			}
			if ( CurrentAnnotation != null ) {
				CurrentAnnotation.Select( true );
			}
			CurrentAnnotationChanged( CurrentAnnotation.ToMaybe() );
			DoRefresh();
		}

		protected void DoRefresh() {
			Refresh();
		}

		#region Event-Handlers - Mouse Events
		public void OnMouseDown( MouseEventArgs e ) {
			adapter.OnMouseDown( e );
		}

		public void OnMouseMove( MouseEventArgs e ) {
			adapter.OnMouseMove( e );
		}

		public void OnMouseUp( MouseEventArgs e ) {
			adapter.OnMouseUp( e );
		}

		public void DrawOverlay( Graphics graphics, Rectangle bounds ) {
			foreach ( var annotation in Annotations ) {
				annotation.Draw( graphics, Converter );
			}
			// The current annotation is drawn last so it appears on top; when it is already in the
			// list, it is painted twice.
			if ( CurrentAnnotation != null ) {
				CurrentAnnotation.Draw( graphics, Converter );
			}
		}
		#endregion

		#region Event-Handlers - Mouse Drag Events

		private bool CanStartAnnotation( Point p ) {
			return AnnotationToolSelected && Converter.IsInBounds( p );
		}

		private void Started( Point p ) {
			// An annotation still in Creating gets another Create call instead of being replaced,
			// which lets multi-point shapes collect one point per drag.
			if ( CurrentAnnotation == null || CurrentAnnotation.State != State.Creating ) {
				CurrentAnnotation = createAnnotation();
			}
			CurrentAnnotation.Create( Converter.PixelsToPercents( p ) );
			this.DoRefresh();
		}

		private void Dragging( Point p1, Point p2 ) {
			// The end point is clamped in pixels along the line from the annotation's Start, then
			// converted back to percents. The first point, p1, is not used.
			PointF start = Converter.PercentsToPixels( CurrentAnnotation.Start );
			PointF limited = Converter.LimitByBounds( start, p2 );
			CurrentAnnotation.ExtendTo( Converter.PixelsToPercents( limited ) );
			DoRefresh();
		}
		#endregion

		public void OnMouseRightClick() {
			CompleteCurrentAnnotation();
		}

		/// <summary>
		/// Stop and finish incomplete annotation
		/// </summary>
		public void CompleteCurrentAnnotation() {
			if ( CurrentAnnotation != null && CurrentAnnotation.State == State.Creating ) {
				// The forced call finishes the shape first. Completed then calls Complete a second
				// time and acts on what that call returns.
				CurrentAnnotation.Complete( force: true );
				Completed();
			}
		}

		protected virtual void Completed() {
			// Cancel drops the annotation without listing it. Continue leaves it in creation, and
			// no completion event is raised. Complete appends it to both lists at the same index,
			// and the ListBox shows its ToString text.
			switch ( CurrentAnnotation.Complete() ) {
				case Annotation.CreationState.Cancel:
					CurrentAnnotation = null;
					break;
				case Annotation.CreationState.Continue:
					DoRefresh();
					return;
				case Annotation.CreationState.Complete:
					Annotations.Add( CurrentAnnotation );
					listBox.Items.Add( CurrentAnnotation );
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}
			DoRefresh();
			OnAnnotationCompleted();
		}

		protected void OnAnnotationCompleted() {
			AnnotationCompleted();
		}

		#region Annotation actions

		public void DeleteCurrentAnnotation() {
			// The current annotation, picked in the listbox or just drawn, is found by reference
			// (Equals matches others over the same points); both lists share its index.
			int index = Annotations.FindIndex( a => ReferenceEquals( a, CurrentAnnotation ) );
			// Requires a current annotation that is in the list; otherwise FindIndex returns -1
			// and RemoveAt throws.
			CurrentAnnotation = null;
			Annotations.RemoveAt( index );
			listBox.Items.RemoveAt( index );
			DoRefresh();
		}

		public void EditCurrentAnnotation() {
			var editableAnnotation = CurrentAnnotation as IEditable;
			// Only annotations that implement IEditable can be edited. The overlay is refreshed in
			// every case.
			if ( editableAnnotation != null ) {
				editableAnnotation.Edit();
			}
			DoRefresh();
		}
		#endregion

		public void SelectAnnotationTool( Func<Annotation> annotationTool ) {
			createAnnotation = annotationTool;
		}

	}

}
