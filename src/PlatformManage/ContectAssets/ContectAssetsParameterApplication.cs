/*
 * Builds SQL text for the app_assets_parameter table and runs it through Conn.ExecuteSql to insert
 * a row, update one by id, or delete a row together with the ids returned by
 * Parameter1.GetSubParameterId. Text values are quoted by doubling single quotes, and ids are
 * parsed as long before they reach the SQL.
 */
using System;

/// <summary>
/// ContectAssetsParameterApplication 的摘要说明
/// </summary>
public class parameter
{
	public parameter()
	{
	}
	/// <summary>
	/// Doubling each single quote lets a value sit inside a '...' literal. Null stays null, which
	/// concatenates as empty text.
	/// </summary>
	private static string EscapeSql(string value)
	{
		return value == null ? null : value.Replace("'", "''");
	}
	private static string ToIdList(string ids)
	{
		// A null ids string throws NullReferenceException here.
		string[] parts = ids.Split(',');
		for (int i = 0; i < parts.Length; i++)
		{
			// Each part is parsed as long and rebuilt, so "5, 7" becomes "5,7". An empty or
			// non-numeric part throws FormatException.
			parts[i] = long.Parse(parts[i]).ToString();
		}
		return string.Join(",", parts);
	}
	public int AddNew(string ParameterName,int ParameterType,string ParameterUnit,int VarcharLength,string EnumValue,long ParentId,int SelectFlag)
	{
		string sql = "insert into app_assets_parameter(parametername,parametertype,parameterunit,varcharlength,enumeratevalues,parentid,selectflag) values('"+
			EscapeSql(ParameterName) +"',"+
			ParameterType +",'"+
			EscapeSql(ParameterUnit) +"',"+
			VarcharLength +",'"+
			EscapeSql(EnumValue) +"',"+
			ParentId +","+
			SelectFlag +")";
		int result = 0;
		try
		{
			result = Conn.ExecuteSql(sql);
		}
		catch(Exception)
		{ 
			// Any failure in ExecuteSql becomes -1. Delete and Modiyf let exceptions propagate
			// instead.
			result = -1;
		}
		return result;
	}
	public int Delete(string id)
	{
		Parameter1 pa = new Parameter1();
		string allid = pa.GetSubParameterId(id);
		string sql = "delete app_assets_parameter where id in(" + ToIdList(allid) + ")";
		return Conn.ExecuteSql(sql);
	}
	public int Modiyf(string ParameterName, int ParameterType, string ParameterUnit,int VarcharLength,string EnumValue,int SelectFlag,string id)
	{ 
		string sql = "update app_assets_parameter set parametername='"+EscapeSql(ParameterName)+"',parametertype="+ParameterType.ToString()+",parameterunit='"+EscapeSql(ParameterUnit)+"',varcharlength="+VarcharLength.ToString()+",enumeratevalues='"+EscapeSql(EnumValue)+"',selectflag="+ SelectFlag.ToString() +" where id="+long.Parse(id).ToString();
		return Conn.ExecuteSql(sql);
	}
}
