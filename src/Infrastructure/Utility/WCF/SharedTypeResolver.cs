/*
 * Maps type names in data contract messages to CLR types when the standard known-type lookup
 * cannot. The static constructor tries to load a business assembly next to this one and compiles
 * its GetDynamicType method into a delegate for server-side lookups. It then installs a default
 * resolve function that picks the client or the server path from the current operation context. On
 * serialization, unknown types are written with their full name and their assembly's full name. On
 * deserialization, names the known-type resolver misses go to that function, which keeps only the
 * text after the last dot and matches on that simple name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Text;
using System.Xml;



namespace TaldeLix.Infrastructure.Utility.WCF
{
    //远程C#对象类型的动态解析器
    public class SharedTypeResolver : DataContractResolver
    {
        //服务端动态获取获取被请求数据业务实体的方法
        private static Func<string, Type> GetServerRequestType;

        /// <summary>
        /// Public and settable, so callers can replace the client/server dispatch installed by the
        /// static constructor; ResolveName skips it when it is null.
        /// </summary>
        public static Func<string, Type> GetResolveTypeFunc { get; set; }

        static SharedTypeResolver()
        {
            //目前使用固定的动态类型查找BUSINESS.DLL

            string assemblyPath = System.Reflection.Assembly.GetExecutingAssembly().Location;
            string assemblyFolder = assemblyPath.Substring(0, assemblyPath.LastIndexOf(System.IO.Path.DirectorySeparatorChar));
            string businessPath = assemblyFolder + "\\TaldeLix.SYSBusiness.dll";
            // If the business assembly, its type or its method is missing, GetServerRequestType
            // stays null and the server path returns null for every name.
            if (System.IO.File.Exists(businessPath))
            {
                System.Reflection.Assembly assembly = System.Reflection.Assembly.LoadFile(businessPath);
                Type type = assembly.GetType("TaldeLix.SYSBusiness.Core.DynamicBusinessProcesser");
                if (type != null)
                {
                    //获取方法信息
                    System.Reflection.MethodInfo GetDynamicType = type.GetMethods().FirstOrDefault(m => m.Name == "GetDynamicType");
                    if (GetDynamicType != null)
                    {
                        //将方法转换为Func委托变量，便于调用
                        List<System.Linq.Expressions.Expression> dynamicLoadingCommands = new List<System.Linq.Expressions.Expression>();
                        System.Linq.Expressions.ParameterExpression typeNameParameter = System.Linq.Expressions.Expression.Parameter(typeof(string));
                        System.Linq.Expressions.ParameterExpression expectedType = System.Linq.Expressions.Expression.Variable(typeof(Type));

                        dynamicLoadingCommands.Add(System.Linq.Expressions.Expression.Assign(expectedType
                                                                                            , System.Linq.Expressions.Expression.Call(null, GetDynamicType, new System.Linq.Expressions.Expression[] { typeNameParameter })));

                        dynamicLoadingCommands.Add(System.Linq.Expressions.Expression.Convert(expectedType, typeof(Type)));
                        System.Linq.Expressions.BlockExpression block = System.Linq.Expressions.Expression.Block(new List<System.Linq.Expressions.ParameterExpression>() { expectedType }, dynamicLoadingCommands);
                        // The compiled lambda passes the name to GetDynamicType, stores the result
                        // in a local Type variable and returns it, so each lookup is a plain
                        // delegate call without reflection.
                        GetServerRequestType = System.Linq.Expressions.Expression.Lambda<Func<string, Type>>(block, new System.Linq.Expressions.ParameterExpression[] { typeNameParameter }).Compile();
                    }
                }
            }

            GetResolveTypeFunc = (string typeName) =>
            {
                // The client path runs when there is no operation context or when outgoing headers
                // exist. For example, a service call whose outgoing header collection is empty has
                // Count 0, so ResolveNameWithServer runs.
                if (OperationContext.Current == null ||
                    OperationContext.Current != null &&
                    OperationContext.Current.OutgoingMessageHeaders != null &&
                    OperationContext.Current.OutgoingMessageHeaders.Count > 0)
                {
                    return ResolveNameWithClient(typeName);
                }
                else
                {
                    return ResolveNameWithServer(typeName);
                }
            };
        }



        /// <summary>
        /// 在服务端根据类型名查找请求类型，解决反序列化问题
        /// </summary>
        /// <param name="typeName"></param>
        /// <returns></returns>
        private static Type ResolveNameWithServer(string typeName)
        {
            if (GetServerRequestType != null)
            {
                // Only the text after the last dot is kept, e.g. "Orders.Customer" becomes
                // "Customer".
                if (typeName.Contains("."))
                {
                    typeName = typeName.Substring(typeName.LastIndexOf(".") + 1);
                }

                return GetServerRequestType(typeName);
            }

            return null;
        }

        private static Type ResolveNameWithClient(string typeName)
        {
            if (OperationContext.Current != null)
            {
                // The caller must have added an outgoing header named "Assembly" with an empty
                // namespace that holds an assembly full name; without that header the result is
                // null.
                int index = OperationContext.Current.OutgoingMessageHeaders.FindHeader("Assembly", string.Empty);
                if (index >= 0)
                {
                    string assemblyName = OperationContext.Current.OutgoingMessageHeaders.GetHeader<string>(index);
                    // Only assemblies already loaded into the current AppDomain are searched, and
                    // the full name must match exactly.
                    System.Reflection.Assembly assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.FullName == assemblyName);

                    if (assembly != null)
                    {
                        // Matching uses the simple name only, so if several exported types share
                        // that name, the first one returned wins.
                        if (typeName.Contains("."))
                        {
                            typeName = typeName.Substring(typeName.LastIndexOf(".") + 1);
                        }

                        //数据实体类是公共的
                        return assembly.GetExportedTypes().FirstOrDefault(t => t.Name == typeName);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// The inner resolver gets null as its own fallback. When it cannot name the type, the full
        /// type name and the assembly full name are written instead, and true is returned in every
        /// case.
        /// </summary>
        public override bool TryResolveType(Type dataContractType, Type declaredType, DataContractResolver knownTypeResolver, out XmlDictionaryString typeName, out XmlDictionaryString typeNamespace)
        {
            //未知类型的动态解析方式
            if (!knownTypeResolver.TryResolveType(dataContractType, declaredType, null, out typeName, out typeNamespace))
            {
                XmlDictionary dictionary = new XmlDictionary();
                typeName = dictionary.Add(dataContractType.FullName);
                typeNamespace = dictionary.Add(dataContractType.Assembly.FullName);
            }
            return true;

        }

        public override Type ResolveName(string typeName, string typeNamespace, Type declaredType, DataContractResolver knownTypeResolver)
        {
            // The standard resolver is asked first, and the dynamic lookup runs only if it returns
            // null. The dynamic lookup sees only the name, not typeNamespace, and a null from both
            // is returned unchanged.
            Type type = knownTypeResolver.ResolveName(typeName, typeNamespace, declaredType, null);

            if (type == null)
            {
                if (GetResolveTypeFunc != null)
                {
                    type = GetResolveTypeFunc(typeName);
                }
            }

            return type;

        }

    }
}
