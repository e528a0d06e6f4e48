/*
 * Text with an alignment and style spans, each span applying font styling and sizing over its
 * Start/Length range.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Presenter.Shared.Typography;

public record StyledText(string Text, IReadOnlyList<StyleSpan> StyleSpans, TextAlignment TextAlignment);

public record StyleSpan(int Start, int Length, FontStyling FontStyling, FontSizing FontSizing);
