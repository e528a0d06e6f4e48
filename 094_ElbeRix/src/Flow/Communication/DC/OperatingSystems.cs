/*
 * Declares enums for the client kind and the client size class; for size, None comes last, as
 * value 2.
 */
namespace ElbeRix.Flow.Communication.DC {
	public enum SharedClientType {
        Android,
        iOS,
        Web,
		CE,
		Portal,
		Machine,
		Designer,
		TestBench,
        UniversalWindows,
        FlowConnector
	}

	public enum SharedClientSize {
		Small,
		Large,
		None
	}
}
