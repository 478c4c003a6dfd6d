/// <summary>
/// Why a storage operation failed; None when there is no reason to give.
/// </summary>
public enum AsyncReturnCode
{
	None,
	CorruptData,
	NotFound,
	NotEnoughSpace
}
