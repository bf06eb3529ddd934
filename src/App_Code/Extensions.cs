/*
 * Extension helpers that work from string names. One copies a directory tree so that its
 * subfolders are mirrored under a new root. Two create objects and read properties by reflection.
 * Two build IQueryable sorts and SQL LIKE filters from a property name. The query helpers build
 * expression trees rather than delegates, so the LINQ provider (LINQ to SQL in the case of Like)
 * translates them into the SQL it runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Reflection;
using System.Web.Compilation;
using System.Linq.Expressions;
using System.Data.Linq.SqlClient;

public static class Extensions
{

    /// <summary>
    /// 复制目录及文件到另一个目录
    /// </summary>
    /// <param name="tmpDirectoryInfo"></param>
    /// <param name="destDirectoryName"></param>
    public static void CopyTo(this System.IO.DirectoryInfo tmpDirectoryInfo, String destDirectoryName)
    {
        // Overwrite defaults to false. An existing target file makes FileInfo.CopyTo throw, which
        // stops the loop and leaves any files already copied in place.
        CopyTo(tmpDirectoryInfo, destDirectoryName, false);
    }

    /// <summary>
    /// 复制目录及文件到另一个目录
    /// </summary>
    /// <param name="tmpDirectoryInfo"></param>
    /// <param name="destDirectoryName"></param>
    public static void CopyTo(this System.IO.DirectoryInfo tmpDirectoryInfo, String destDirectoryName, bool overwrite)
    {
        // Forces a trailing separator so that the directory text built below ends in a separator
        // and a file name can be appended directly.
        destDirectoryName = destDirectoryName.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()) ? destDirectoryName : destDirectoryName + System.IO.Path.DirectorySeparatorChar.ToString();
        // Only files are enumerated, so a source subdirectory with no files anywhere beneath it is
        // never recreated.
        foreach (var tmpFileInfo in tmpDirectoryInfo.GetFiles("*", System.IO.SearchOption.AllDirectories))
        {
            //处理拷贝的目录  
            String tmpPattern = System.Text.RegularExpressions.Regex.Escape((tmpDirectoryInfo.FullName.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()) ? tmpDirectoryInfo.FullName : tmpDirectoryInfo.FullName + System.IO.Path.DirectorySeparatorChar.ToString()));
            // The escaped source root is swapped for the destination, ignoring case. Example:
            // source C:\a, dest D:\b, file C:\a\x\f.txt gives "C:\a\x\", which becomes "D:\b\x\",
            // and the file lands at D:\b\x\f.txt.
            String tmpDestDirectoryName = System.Text.RegularExpressions.Regex.Replace(tmpFileInfo.DirectoryName + System.IO.Path.DirectorySeparatorChar.ToString(), tmpPattern, destDirectoryName, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            // Creates every missing folder in the chain and does nothing when they already exist.
            System.IO.Directory.CreateDirectory(tmpDestDirectoryName);
            tmpFileInfo.CopyTo(tmpDestDirectoryName + tmpFileInfo.Name, overwrite);
        }
        return;
    }

    public static object CreateTypeInstance(this String tmpTypeName, object[] args)
    {
        // With throwOnError set to false, a name that cannot be resolved returns null instead of
        // throwing.
        var type = Type.GetType(tmpTypeName, false);
        if (type == null)
        {
            return null;
        }
        object instance = null;
        // Any exception from finding or running a matching constructor is swallowed. A null result
        // therefore means either an unknown type or a failed construction.
        try
        {
            instance = Activator.CreateInstance(type, args);
        }
        catch
        {
        }
        return instance;
    }

    public static object CreateTypeInstance(this String tmpTypeName)
    {
        // An empty argument array selects the public parameterless constructor.
        return CreateTypeInstance(tmpTypeName, new object[] { });
    }

    public static T GetPropertyValue<T>(this object obj, string property)
    {

        Type type = obj.GetType();

        // This works only for public properties  

        // For instance properties    
        PropertyInfo pinfo = type.GetProperty(property);

        // A name with no matching public property leaves pinfo null, and this line throws
        // NullReferenceException. The cast unboxes exactly, so reading an int property as long
        // throws InvalidCastException.
        return (T)pinfo.GetValue(obj, null);
    }

    // 通过排序字段排序  
    public static IQueryable<T> OrderBy<T>(this IQueryable<T> source, string propertyName, bool asc)
    {
        Type type = typeof(T);
        // Picks the Queryable method by name. For example, OrderBy("BuyDate", false) builds
        // source.OrderByDescending(p => p.BuyDate).
        string methodName = (asc ? "OrderBy" : "OrderByDescending");
        // 构造属性访问器
        var propertyInfo = type.GetProperty(propertyName);
        var parameterExpression = Expression.Parameter(type, "p");
        // An unknown property name leaves propertyInfo null, and MakeMemberAccess throws
        // ArgumentNullException.
        MemberExpression memberAccessEXpression = Expression.MakeMemberAccess(parameterExpression, propertyInfo);
        LambdaExpression orderByExp = Expression.Lambda(memberAccessEXpression, parameterExpression);
        // Calls Queryable's generic method with type arguments T and the property type. The lambda
        // is quoted because Queryable methods take expression trees, which keeps the sort inside
        // the provider's query.
        MethodCallExpression resultExp = Expression.Call(typeof(Queryable), methodName, new Type[] { type, propertyInfo.PropertyType }, source.Expression, Expression.Quote(orderByExp));
        return source.Provider.CreateQuery<T>(resultExp);
    }




    // 模糊查询  
    public static IQueryable<T> Like<T>(this IQueryable<T> source, string propertyName, string keyword)
    {
        Type type = typeof(T);
        PropertyInfo property = type.GetProperty(propertyName);
        ParameterExpression parameter = Expression.Parameter(type, "p");
        MemberExpression memberAccessEXpression = Expression.MakeMemberAccess(parameter, property);
        // A keyword "abc" becomes "%abc%", a contains-match. Any % or _ already in the keyword
        // stays a wildcard.
        ConstantExpression constantExpression = Expression.Constant(string.Format("%{0}%", keyword));
        // LINQ to SQL recognises SqlMethods.Like and turns it into SQL LIKE. Evaluated outside
        // such a query, it throws NotSupportedException.
        MethodInfo methodInfo = typeof(SqlMethods).GetMethod("Like", new Type[] { typeof(string), typeof(string) });
        MethodCallExpression body = Expression.Call(null, methodInfo, memberAccessEXpression, constantExpression);
        Expression<Func<T, bool>> predicate = Expression.Lambda<Func<T, bool>>(body, parameter);
        return source.Where<T>(predicate);
    }

}
