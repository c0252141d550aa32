/*
 * Registers every protobuf-net contract type found in the loaded assemblies with the default
 * runtime model. It also declares each contract's direct contract subclasses as subtypes, so an
 * object such as a Punchline stored as a FictionObject deserializes to its real type. It runs once
 * per process, and Story calls it before its first protobuf read.
 */
using ProtoBuf.Meta;
using System;
using System.Reflection;
using UnityEngine;

namespace NorviVo.Engine
{
    public static class ProtobufManager
    {
        static bool s_initialized = false;
        

        public static void Init()
        {
            if (s_initialized)
            {
                return;
            }
            // The flag is set before the scan, so any later or nested call returns at once.
            s_initialized = true;

            RuntimeTypeModel protoModel = RuntimeTypeModel.Default;
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach (Assembly assembly in assemblies)
            {
                Type[] allTypes = null;
                try
                {
                    // An assembly whose types cannot all be loaded is skipped entirely, with a
                    // warning.
                    allTypes = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    Debug.LogWarning(e.Message);
                    continue;
                }

                foreach (var type in allTypes)
                {
                    foreach (var attribute in type.GetCustomAttributes(false))
                    {
                        // It's a Proto Contract
                        if (attribute is ProtoBuf.ProtoContractAttribute)
                        {
                            // define the base type and add it to the model as a contract type.
                            Type[] subClasses = Helper.Utilities.AppUtility.GetAllSubClassOf(type);

                            MetaType baseMeta = protoModel.Add(type, true);

                            int inheritedTypeCount = 0;
                            for (int i = 0; i < subClasses.Length; i++)
                            {
                                // Only direct subclasses are added here, so a chain such as
                                // FictionObject, Node, Punchline is declared level by level as
                                // each base type is visited.
                                if (subClasses[i].BaseType == type)
                                {
                                    foreach (var subClassAttribute in subClasses[i].GetCustomAttributes(false))
                                    {
                                        if (subClassAttribute is ProtoBuf.ProtoContractAttribute)
                                        {
                                            // Subtype numbers start at 100, clear of member
                                            // numbers such as FictionObject's 1 to 8. They follow
                                            // the order GetAllSubClassOf returns, so data must be
                                            // read with the same order it was written with.
                                            baseMeta.AddSubType(100 + inheritedTypeCount, subClasses[i]);
                                            inheritedTypeCount++;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
