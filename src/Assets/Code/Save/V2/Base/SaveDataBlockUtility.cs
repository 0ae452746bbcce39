/*
 * Reflection helpers that migrate versioned save blocks. Version types are nested classes of one
 * container, each tagged with SaveVersionAttribute, and the container holds static Convert methods
 * that each take one version and return the next. Convert<T> walks from the source version to the
 * target one step at a time, finds each step's converter and invokes it on the previous result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

public class SaveDataBlockUtility
{
    public static IEnumerable<Type> GetAllVersion(Type blockVersionType)
    {
        Type  interfaceType = typeof(ISaveDataBlockVersion);
        // Requires the version class to be nested: candidates are its container's nested types
        // that implement the interface and carry a version attribute.
        return blockVersionType.DeclaringType.GetNestedTypes()
            .Where(t => interfaceType.IsAssignableFrom(t))
            .Where(t => GetVersionNumber(t) != -1);
    }

    public static int GetVersionNumber(Type blockVersionType)
    {
        object[] attributes = blockVersionType.GetCustomAttributes(typeof(SaveVersionAttribute), false);
        SaveVersionAttribute attribute = attributes.FirstOrDefault(a => a is SaveVersionAttribute) as SaveVersionAttribute;
        if (attribute == null)
        {
            return -1;
        }
        
        return attribute.Version;
    }

    public static Type GetTypeAtVersionNumber(Type blockVersionType, int i)
    {
        return GetAllVersion(blockVersionType).FirstOrDefault(t => GetVersionNumber(t) == i);
    }

    public static MethodInfo GetConverterMethod(Type blockVersionType, int fromVersion, int toVersion)
    {
        Type fromType = GetTypeAtVersionNumber(blockVersionType, fromVersion);
        Type toType = GetTypeAtVersionNumber(blockVersionType, toVersion);

        MethodInfo[] methods = blockVersionType.DeclaringType.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
        foreach (MethodInfo method in methods)
        {
            // A converter must be named Convert, return exactly the to-version type and take
            // exactly one parameter of the from-version type, e.g. step 2 to 3 in TestBlockData
            // matches V3 Convert(V2).
            if(method.Name != "Convert" || !method.IsStatic || method.ReturnType != toType)
            {
                continue;
            }
            
            ParameterInfo[] parameters = method.GetParameters();
            if (parameters.Length != 1 || parameters[0].ParameterType != fromType)
            {
                continue;
            }

            return method;
        }

        return null;
    }

    public static T Convert<T>(ISaveDataBlockVersion block) where T : class, ISaveDataBlockVersion
    {
        Type sourceType = block.GetType();
        Type targetType = typeof(T);

        int sourceVersion = GetVersionNumber(sourceType);
        int targetVersion = GetVersionNumber(targetType);

        object result = block;
        // V1 to V4 invokes the 1-2, 2-3 and 3-4 converters in turn; when the target version is not
        // above the source, nothing runs and the block itself is cast to T.
        for (int i = sourceVersion; i < targetVersion; i++)
        {
            // Search every convert method available
            MethodInfo convertMethod = GetConverterMethod(sourceType, i, i + 1);
            if (convertMethod == null)
            {
                throw new Exception("Converter not found");
            }

            result = convertMethod.Invoke(null, new object[] { result });
        }

        return result as T;
    }
}
