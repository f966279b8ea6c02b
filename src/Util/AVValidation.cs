namespace InviteGuard.Util
{
	/// <summary>
	/// Rule type.
	/// </summary>
	public enum AVRuleType
	{
		/// <summary>
		/// Members take 0, 1 and 2 by position, so reordering changes stored values.
		/// </summary>
		Required,
		MaxLength,
		Url
	}

	/// <summary>
	/// Custom validation rule delegate.
	/// </summary>
	public delegate bool CustomValidationRuleDelegate(object propertyValue, object data);
}
