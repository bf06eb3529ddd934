/*
 * Enumerates three job plan states: ready, running and completed.
 */
namespace Applications.Plan {
    public enum StatusType {
        Ready,
        Running,
        Completed,
    }
}
