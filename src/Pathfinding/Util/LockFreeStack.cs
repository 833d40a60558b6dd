using System.Threading;

namespace Pathfinding.Util {
/** Simple thread-safe stack implementation.
  * It is a LIFO stack (Last In First Out).*/
public class LockFreeStack {
	public Path head;
	
	public void Push (Path p) {
		while (true) {
			p.next = head;

			// Publishes p only if head is still p.next; otherwise retry against the new head.
			Path prev = Interlocked.CompareExchange (ref head, p, p.next);
			if (prev == p.next) {
				break;
			}
		}
	}
		
	public Path PopAll () {
		return Interlocked.Exchange (ref head,null);
	}
}
}
