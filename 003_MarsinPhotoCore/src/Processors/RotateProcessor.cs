/*
 * Keeps a quarter-turn rotation setting and applies it to the source and the preview of each
 * frame. RotateLeft and RotateRight step the setting by one quarter turn, and ResetRotation clears
 * it. Every read and write of the setting goes through SyncRoot, so Process and the callers do not
 * race.
 */
namespace Mars.inPhoto.Core.Processors
{
    public class RotateProcessor : Processing.ProcessorBase
    {
        const int RotationsCount = 4;
        /// <summary>
        /// There are two rotators, so the source and the preview each keep their own stream.
        /// </summary>
        readonly Rotator sourceRotator = new Rotator();
        readonly Rotator previewRotator = new Rotator();
        Rotation rotation = Rotation.None;

        public Rotation Rotation { 
            get
            {
                lock(SyncRoot)
                    return rotation; 
            }
            set
            {
                lock(SyncRoot)
                    rotation = value;
            }
        }

        #region Overrides of ProcessorBase

        public override void Process(Processing.ProcessorContext context)
        {
            lock (SyncRoot)
            {
                context.Source = sourceRotator.Rotate(context.Source, rotation);
                context.Preview = previewRotator.Rotate(context.Preview, rotation);
            }
        }

        #endregion

        public void ResetRotation()
        {
            Rotate(RotationDirection.None);
        }

        public void RotateLeft()
        {
            Rotate(RotationDirection.Left);
        }

        public void RotateRight()
        {
            Rotate(RotationDirection.Right);
        }

        private void Rotate(RotationDirection direction)
        {
            // Any other direction, None included, sets no rotation.
            var newRotation = Rotation.None;
            switch (direction)
            {
                case RotationDirection.Left:
                    // Adding RotationsCount keeps the value from going negative: the value 0
                    // turned left gives (0 - 1 + 4) % 4 = 3, and 3 turned right gives 0.
                    newRotation = (Rotation) ((((int) rotation - 1) + RotationsCount) % RotationsCount);
                    break;
                case RotationDirection.Right:
                    newRotation = (Rotation) ((((int) rotation + 1)) % RotationsCount);
                    break;
            }

            lock (SyncRoot)
            {
                rotation = newRotation;
            }
        }
    }
}
