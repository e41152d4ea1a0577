public interface IStorable {
	void InitializeData(object userData, int arrayIndex);
	/// <summary>
	/// Print logs the object; GameDataTest's versions write their XML with Debug.Log.
	/// </summary>
	void Print();
}
