/*
 * Holds one exit a user can choose, with its display text, position index, and the default and
 * always-enabled flags. Create builds an exit from a connection and resolves the text for the
 * context's language. Pack and the packed constructor convert the exit to and from
 * PackedUserStepExit, storing the index as a string.
 */
using System;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.Step.Packed;
using ElbeRix.Flow.Engine.Runtime.Step.TypeConverters;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Runtime.Step
{
	public class UserStepExit : ICanBePacked, ITypeConvertable
	{
		public static async Task<UserStepExit> Create(UserStepConnection connection, int index,
			ITrinketSpace trinkets, IExecutionContext context)
		{
			// A connection without text gets an empty string, because the constructor rejects
			// null.
			string text = connection.Text != null
				? await connection.Text.ResolveToString(trinkets, context.LanguageCode)
				: string.Empty;

			return new UserStepExit(text, index, connection.IsDefault, connection.IsAlwaysEnabled);
		}

		public static UserStepExit CreateLastExit(string text)
		{
			return new UserStepExit(text, 0, false, false);
		}


		public UserStepExit(string text, int index, bool isDefault, bool isAlwaysEnabled)
		{
			Text = text ?? throw new ArgumentNullException(nameof(text));
			Index = index;
			IsDefault = isDefault;
			IsAlwaysEnabled = isAlwaysEnabled;
		}

		public string Text { get; private set; }

		public int Index { get; internal set; }

		public bool IsDefault { get; private set; }

		public bool IsAlwaysEnabled { get; private set; }

		public PackingContainer Pack(PackingContext packingContext)
		{
			return new PackedUserStepExit
			{
				Text = Text,
				Index = Index.ToString(),
				IsDefault = IsDefault,
				IsAlwaysEnabled = IsAlwaysEnabled
			};
		}

		/// <summary>
		/// The index starts at -1 and is set only when the packed value is non-empty. For example,
		/// "3" yields 3, a missing value stays -1, and a non-numeric value makes int.Parse throw
		/// FormatException.
		/// </summary>
		public UserStepExit(PackedUserStepExit packed, PackingContext packingContext)
			: this(packed.Text, -1, packed.IsDefault, packed.IsAlwaysEnabled)
		{
			if (packed.Index != null && !string.IsNullOrEmpty(packed.Index.Value))
				Index = int.Parse(packed.Index.Value);
		}
	}
}
