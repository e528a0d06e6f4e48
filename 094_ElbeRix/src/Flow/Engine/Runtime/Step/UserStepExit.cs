using System;

using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime.Step.Packed;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util.Monads;

namespace ElbeRix.Flow.Engine.Runtime.Step {
	/// <summary>
	/// One exit a user can choose from a user step, with its display text, position and default
	/// flag.
	/// </summary>
	public class UserStepExit : ICanBePacked {
		public static UserStepExit Create(UserStepConnection connection, int index, ITrinketSpace trinkets, IExecutionContext context) {
			// Connection text is resolved in the context's language; a connection without text
			// gets an empty string, since text must not be null.
			return new UserStepExit(connection.Text.Return(t => t.ResolveToString(trinkets, context.LanguageCode), String.Empty), index, connection.IsDefault);
		}

		/// <summary>
		/// Creates an exit representing the last possible exit as defined in the <see cref="IUserStepProvider"/> interface.
		/// </summary>
		public static UserStepExit CreateLastExit(string text) {
			// The last exit always has index 0 and is never the default.
			return new UserStepExit(text, 0, false);
		}

		private UserStepExit(string text, int index, bool isDefault) {
			Arg.ThrowIfNull(text, "text");
			Text = text;
			Index = index;
			IsDefault = isDefault;
		}

		public string Text { get; private set; }
		public int Index { get; internal set; }
		/// <summary>
		/// Indicates if this is the default connection or, if no default connection has been configured, the first one.
		/// </summary>
		public bool IsDefault { get; private set; }

		#region Serialization support
		#pragma warning disable 618
		public PackingContainer Pack(PackingContext packingContext) {
			return new PackedUserStepExit {
				Text = Text,
				Index = Index.ToString(),
				IsDefault = IsDefault
			};
		}

		public UserStepExit(PackedUserStepExit packed, PackingContext packingContext)
			: this((string)packed.Text, -1, (bool)packed.IsDefault) {
			if(packed.Index != null && !String.IsNullOrEmpty(packed.Index.Value)) {
				Index = Int32.Parse(packed.Index.Value);
			}
		}
		#pragma warning restore
		#endregion
	}
}
