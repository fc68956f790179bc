using System.Runtime.InteropServices.ComTypes;


namespace IxmeFen.Function
{
	/// <summary>
	/// 日志云涛限次保存
	/// </summary>
	public enum LogTalleViaType
	{
		/// <summary>
		/// 保存日志限次
		/// </summary>
		LogContent,

		/// <summary>
		/// 保存指点限次
		/// </summary>
		PointContent
	}
}
