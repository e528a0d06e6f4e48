namespace ElbeRix.Flow.Engine.Model.UI.Packed
{
	using Framework.Serialization;

	/// <summary>
	/// Represents the packed version of a ListSelectionItemTemplate.
	/// </summary>
	public class PackedListSelectionItemTemplate : PackingContainer<PackedInputInteractionItemTemplate>
	{
		/// <summary>
		/// The source is a raw PackedString expression, while the prompt and default selection are
		/// containers; moving a value between these kinds changes what type the property exposes.
		/// </summary>
		PackedString source;
		/// <summary>
		/// Multiselect and the other PackedBoolean flags are references that stay null until set,
		/// so an unset flag is a separate state from false.
		/// </summary>
		PackedBoolean multiselect;
		/// <summary>
		/// The row template is typed as a plain PackingContainer, so no type check here makes it a
		/// PackedListRowTemplate.
		/// </summary>
		PackingContainer rowTemplate;
		PackingContainer prompt;
		PackingContainer defaultSelectionExpression;
		/// <summary>
		/// The result transformation is kept as a plain PackedString, unlike the default selection
		/// expression, which is a container.
		/// </summary>
		PackedString resultTransformationExpression;
		PackedBoolean autoShow;
		/// <summary>
		/// This flag and the match field list below are stored apart, so turning one on does not
		/// fill in or check the other.
		/// </summary>
		PackedBoolean handlesBarcodesInternally;
		/// <summary>
		/// Holds a single semicolon separated string, for example two field names joined as one
		/// value, and nothing here splits or checks it.
		/// </summary>
		PackedString barcodeMatchFieldsSemicolonSeparated;

		/// <summary>
		/// Gets or sets the source expression that is evaluated to an array of items.
		/// </summary>
		/// <value>Expression.</value>
		public PackedString Source
		{
			get
			{
				return this.source;
			}
			set
			{
				this.source = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether
		/// <see cref="T:ElbeRix.Flow.Engine.Model.UI.Packed.PackedListSelectionItemTemplate"/> is multi
		/// select, allowing the user to select more than one item.
		/// </summary>
		/// <value><c>true</c> if multiselect; otherwise, <c>false</c>.</value>
		public PackedBoolean Multiselect
		{
			get
			{
				return this.multiselect;
			}
			set
			{
				this.multiselect = value;
			}
		}

		/// <summary>
		/// Gets or sets the template that is used to present each row in the item list.
		/// </summary>
		/// <value>The row template.</value>
		public PackingContainer RowTemplate
		{
			get
			{
				return this.rowTemplate;
			}
			set
			{
				this.rowTemplate = value;
			}
		}

		/// <summary>
		/// Gets or sets the template for the dialog prompt when showing the option list.
		/// </summary>
		/// <value>Text template.</value>
		public PackingContainer Prompt
		{
			get
			{
				return this.prompt;
			}
			set
			{
				this.prompt = value;
			}
		}

		/// <summary>
		/// Gets or sets the expression for determining the initial selection state of each item.
		/// </summary>
		/// <value>Expression.</value>
		public PackingContainer DefaultSelectionExpression
		{
			get
			{
				return this.defaultSelectionExpression;
			}
			set
			{
				this.defaultSelectionExpression = value;
			}
		}

		/// <summary>
		/// Gets or sets the expression for transforming the resulting selection.
		/// </summary>
		/// <value>Expression.</value>
		public PackedString ResultTransformationExpression
		{
			get
			{
				return this.resultTransformationExpression;
			}
			set
			{
				this.resultTransformationExpression = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the list is automatically shown when it becomes the
		/// current item after the previous interactive item has been set.
		/// </summary>
		/// <value><c>true</c> if auto show; otherwise, <c>false</c>.</value>
		public PackedBoolean AutoShow
		{
			get
			{
				return this.autoShow;
			}
			set
			{
				this.autoShow = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the input list handles barcodes internally.
		/// </summary>
		/// <value><c>true</c> if handles barcodes internally; otherwise, <c>false</c>.</value>
		public PackedBoolean HandlesBarcodesInternally
		{
			get
			{
				return this.handlesBarcodesInternally;
			}
			set
			{
				this.handlesBarcodesInternally = value;
			}
		}

		/// <summary>
		/// Gets or sets the fields the barcodes should be matched against.
		/// </summary>
		/// <value>Semicolon separated text.</value>
		public PackedString BarcodeMatchFieldsSemicolonSeparated
		{
			get
			{
				return this.barcodeMatchFieldsSemicolonSeparated;
			}
			set
			{
				this.barcodeMatchFieldsSemicolonSeparated = value;
			}
		}
	}
}
