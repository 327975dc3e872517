using System;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using GeneXus.Application;
namespace GeneXus.Security.API
{
	/// <summary>
	/// Calls a method of a class named at run time: the class is found among the loaded assemblies
	/// by its full name ("package.class") or its bare name ("class"), created with its
	/// parameterless constructor (unless the method is static), and its method is invoked with
	/// the input JSON string; the string it returns is the output JSON. When the class or method
	/// is missing or the call throws, the result is false and the output is an error JSON
	/// ({"Error": text}, as SdtGAMExternalErrorSDT reads it). The file name and the flag (false
	/// at both calls) are not used: only loaded assemblies are searched.
	/// </summary>
	public class SdtDynamicCall
	{
		public SdtDynamicCall( IGxContext context )
		{
		}

		public bool execute( string FileName ,
							 string ClassName ,
							 bool Flag ,
							 string MethodName ,
							 string InputJson ,
							 out string OutputJson )
		{
			try
			{
				Type type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => LoadableTypes(a)).FirstOrDefault(t => t.IsClass && (string.Equals(t.FullName, ClassName, StringComparison.OrdinalIgnoreCase) || string.Equals(t.Name, ClassName, StringComparison.OrdinalIgnoreCase)));
				if ( type == null )
				{
					return Fail("Class not found: " + ClassName, out OutputJson);
				}
				MethodInfo method = type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static).FirstOrDefault(m => string.Equals(m.Name, MethodName, StringComparison.OrdinalIgnoreCase) && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType == typeof(string));
				if ( method == null )
				{
					return Fail("Method not found: " + ClassName + "." + MethodName, out OutputJson);
				}
				object target = method.IsStatic ? null : Activator.CreateInstance(type);
				OutputJson = Convert.ToString(method.Invoke(target, new object[] {InputJson})) ?? "";
				return true;
			}
			catch ( Exception e )
			{
				return Fail((e is TargetInvocationException && e.InnerException != null ? e.InnerException : e).Message, out OutputJson);
			}
		}

		static Type[] LoadableTypes( Assembly assembly )
		{
			try
			{
				return assembly.GetTypes();
			}
			catch ( ReflectionTypeLoadException e )
			{
				return e.Types.Where(t => t != null).ToArray();
			}
		}

		static bool Fail( string message ,
						  out string OutputJson )
		{
			OutputJson = new JsonObject { ["Error"] = message }.ToJsonString();
			return false;
		}
	}

}
