/*
 * Byte-sized value tags 0 to 10, where Record and Sequence each have a separate End tag.
 */
namespace ElbeRix.Flow.Engine.Values;

public enum ValueDataType : byte
{
	Null = 0,
	Number = 1,
	Text = 2,
	Boolean = 3,
	DateTime = 4,
	Record = 5,
	Label = 6,
	RecordEnd = 7,
	Sequence = 8,
	SequenceEnd = 9,
	Binary = 10,
}
