/*
 * Builds, once, an array of types for serialization: public concrete types from the namespaces of
 * Result, BaseRequest and BaseResponse in the executing assembly, sorted by name, followed by a
 * fixed list of collection and data types. The array is cached in a static field and returned on
 * every later call.
 */
using TaldeLix.Infrastructure.Model;
using TaldeLix.Infrastructure.Request;
using TaldeLix.Infrastructure.Response;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;

namespace TaldeLix.Infrastructure
{
    public static class ServiceKnowTypeProvider
    {
        /// <summary>
        /// Null until the first GetKnowTypes call fills it; later calls return this same array
        /// instance.
        /// </summary>
        static Type[] KnowTypes = null;
        public static Type[] GetKnowTypes(ICustomAttributeProvider provider)
        {
            if (KnowTypes == null)
            {
                List<string> nameSpaces = new List<string>() { typeof(Result).Namespace, typeof(BaseRequest).Namespace, typeof(BaseResponse).Namespace };

                // Classes pass only with at least one public constructor, while structs and enums
                // pass outright; generic and interface types are dropped.
                List<Type> list = Assembly.GetExecutingAssembly().GetTypes().Where(t => t.IsPublic &&
                    nameSpaces.Contains(t.Namespace) && !t.IsGenericType && !t.IsInterface &&
                    (t.IsClass ? (t.GetConstructors().Length > 0) : true)).OrderBy(t => t.Name).ToList();

                // Appended after the sorted list, so these keep their listed order at the end.
                list.AddRange(new Type[]{
                    typeof(DBNull),
                    typeof(List<string>),
                    typeof(List<DateTime>),
                    typeof(List<int>),
                    typeof(List<decimal>),
                    typeof(List<bool>),
                    typeof(List<DataTable>),
                    typeof(List<List<DataTable>>),
                    typeof(List<KeyValuePair<string, string>>), 
                    typeof(List<Dictionary<string, object>>),
                    typeof(Dictionary<string, int>),
                    typeof(Dictionary<string, object>),
                    typeof(Dictionary<string, decimal>),                   
                    typeof(List<Tuple<string, Dictionary<string, string>, string, string, string>>),
                    typeof(DataTable), typeof(DataSet),
                    typeof(Dictionary<string, DataSet>),typeof(Dictionary<string, DataTable>)
                }); //返回值可能类型

                KnowTypes = list.ToArray();
            }
            return KnowTypes;
        }
    }
}
