/*
 * An ordered set of processors. Apply runs, in the order they were added, only those that are
 * enabled and whose Mode flags include the requested mode. ResetAll resets every processor.
 */
using System.Collections.Generic;
using System.Linq;
using Mars.Common.Tools;

namespace Mars.inPhoto.Core.Processing {
	public class ProcessorList {
		readonly List<ProcessorBase> processors = new List<ProcessorBase>();

		public void AddProcessor(ProcessorBase processor) {
			processors.Add(processor);
		}

		public void ResetAll() {
			foreach (var p in processors) {
				p.Reset();
			}
		}

		public void Add(ProcessorBase processor) {
			processors.Add(processor);
		}

		public void Apply(ProcessorContext context, ProcessorMode mode) {
			processors.Where(processor => processor.IsEnabled).Where(processor => processor.Mode.HasFlag(mode)).ForEach(p => p.Process(context));
		}
	}
}
