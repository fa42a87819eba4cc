/*
 * Declares an empty class whose only member is a constructor with no body.
 */
namespace Chimp.Core {
    public class ChimpScreenFilter {
        public ChimpScreenFilter() {
        }
    }
}
