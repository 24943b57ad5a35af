/*
 * Base for frame processors. The mode flags and the enabled switch are read and written under one
 * lock, which is exposed as SyncRoot so subclasses can guard their own state with it.
 */
namespace Mars.inPhoto.Core.Processing {
	public abstract class ProcessorBase {
		readonly object syncRoot = new object();
		bool isEnabled = true;
		ProcessorMode mode = ProcessorMode.Preview;

		protected object SyncRoot => syncRoot;

		public ProcessorMode Mode {
			get {
				lock (syncRoot) {
					return mode;
				}
			}
			set {
				lock (syncRoot) {
					mode = value;
				}
			}
		}

		public virtual bool IsEnabled {
			get {
				lock (syncRoot) {
					return isEnabled;
				}
			}
			set {
				lock (syncRoot) {
					isEnabled = value;
				}
			}
		}

		internal virtual void Reset() {}

		public abstract void Process(ProcessorContext context);
	}
}
