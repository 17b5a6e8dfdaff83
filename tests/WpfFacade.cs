/*
 * Makes assemblies that reference WPF loadable in a runtime that has no WPF. A module initializer
 * hooks the default load context's Resolving event, and when a listed WPF assembly cannot be
 * found, it builds one in memory and loads it. The first request starts one scan of every managed
 * DLL and EXE in the output folder. The scan records, for each WPF assembly, every referenced type
 * with its enclosing type, generic arity, value-type or interface use, and explicitly implemented
 * interface methods. Emit turns that record into empty types, each value type an int-backed enum,
 * and the result is cached per name under a lock.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Reflection.Metadata;
using System.Reflection.Metadata.Ecma335;
using System.Reflection.PortableExecutable;
using System.Runtime.CompilerServices;
using System.Runtime.Loader;

// ChannelSupportMain and ModulLibSupportClass fill static lists, as the program does once at start:
// test classes that load them must not run side by side.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace JaltaRen.Tests
{
    /// <summary>
    /// Test helper. The tests run on Linux with Microsoft.NETCore.App alone, but a channel or module type
    /// cannot even be loaded there: IChannel / IModul carry WPF types in their signatures and every view
    /// derives from UserControl. When the runtime asks for a WPF assembly, this emits an empty facade of it
    /// that holds the types the built assemblies name (classes, enums for value types, interfaces with the
    /// methods that are implemented explicitly). Nothing WPF runs: a test that touches a WPF member fails.
    /// WindowsBase can't be answered here (the runtime's own WindowsBase 4.0.0.0 refuses the request):
    /// tests/WindowsBase stands in for it from the start.
    /// </summary>
    internal static class WpfFacade
    {
        private static readonly string[] WpfAssemblies =
        {
            "PresentationFramework", "PresentationCore", "System.Xaml", "UIAutomationTypes",
            "UIAutomationProvider", "ReachFramework", "System.Windows.Forms", "System.Windows.Forms.Primitives",
            "System.Drawing.Common", "System.Windows.Controls.Ribbon", "PresentationFramework.Aero2",
        };

        /// <summary>
        /// Cache of facades by simple name, so a second request returns the first assembly instead
        /// of loading another one with distinct types of the same names.
        /// </summary>
        private static readonly Dictionary<string, Assembly> Emitted = new Dictionary<string, Assembly>();

        /// <summary>
        /// ModuleInitializer runs Init when the test assembly's module is initialized, before any
        /// test loads a channel or module type, so the handler is in place for the first load.
        /// </summary>
        [ModuleInitializer]
        internal static void Init()
        {
            // Resolving is raised only after the default context fails to find an assembly, so a
            // real WPF assembly found in the output would be used instead.
            AssemblyLoadContext.Default.Resolving += (context, name) =>
            {
                // Returning null leaves the request to other handlers or to the normal load
                // failure.
                if (!WpfAssemblies.Contains(name.Name))
                {
                    return null;
                }
                // The lock covers both the lookup and the emit, so two threads resolving the same
                // name at once still get one assembly.
                lock (Emitted)
                {
                    if (!Emitted.TryGetValue(name.Name, out var assembly))
                    {
                        assembly = Emit(context, name);
                        Emitted[name.Name] = assembly;
                    }
                    return assembly;
                }
            };
        }

        /// <summary>
        /// A type the built assemblies reference in the facade's assembly: full name, whether it is used
        /// as a value type, an interface, and the explicitly implemented interface methods.
        /// </summary>
        private class Wanted
        {
            /// <summary>
            /// Set when any signature uses the type with the value-type marker, and such a type is
            /// emitted as an enum.
            /// </summary>
            public bool ValueType;
            /// <summary>
            /// Set when some type definition lists the type among its implemented interfaces.
            /// </summary>
            public bool Interface;
            /// <summary>
            /// Number of generic parameters, read from the backtick suffix of the metadata name.
            /// </summary>
            public int Arity;
            /// <summary>
            /// Full name of the enclosing type for a nested type, null otherwise.
            /// </summary>
            public string Parent;
            /// <summary>
            /// Explicitly implemented methods by name, with parameter and return types as
            /// KindProvider maps them.
            /// </summary>
            public readonly Dictionary<string, (Type[] Parameters, Type Return)> Methods = new Dictionary<string, (Type[], Type)>();
        }

        /// <summary>
        /// The facade types of every WPF assembly, read once from all the built assemblies of the output.
        /// </summary>
        private static readonly Lazy<Dictionary<string, Dictionary<string, Wanted>>> AllWanted = new Lazy<Dictionary<string, Dictionary<string, Wanted>>>(() =>
        {
            // Every WPF name gets a dictionary, possibly empty, so the lookup by requested name in
            // Emit always finds one.
            var all = WpfAssemblies.ToDictionary(n => n, n => new Dictionary<string, Wanted>());
            // The search is recursive, so DLLs in subfolders such as Channels and Moduls count as
            // well as those next to the tests.
            foreach (var file in Directory.GetFiles(AppContext.BaseDirectory, "*.*", SearchOption.AllDirectories)
                         .Where(f => f.EndsWith(".dll") || f.EndsWith(".exe")))
            {
                try
                {
                    // By default PEReader owns the stream, so disposing the reader also closes the
                    // file.
                    using var pe = new PEReader(File.OpenRead(file));
                    // Images without metadata are skipped here, and files that are not PE images
                    // throw BadImageFormatException, which the empty catch skips.
                    if (pe.HasMetadata)
                    {
                        var reader = pe.GetMetadataReader();
                        foreach (var assemblyName in WpfAssemblies)
                        {
                            // Each file is scanned once per WPF name, so the entries of one facade
                            // merge the references of all files, and a flag set by any file stays
                            // set.
                            Scan(reader, assemblyName, all[assemblyName]);
                        }
                    }
                }
                catch (BadImageFormatException)
                {
                }
            }
            return all;
        });

        private static Assembly Emit(AssemblyLoadContext context, AssemblyName name)
        {
            var wanted = AllWanted.Value[name.Name];
            // The facade takes the requested version so that the version check accepts it, and the
            // running runtime's core assembly serves as core, so typeof(Enum), typeof(int) and
            // typeof(object) refer to it.
            var builder = new PersistedAssemblyBuilder(new AssemblyName(name.Name) { Version = name.Version }, typeof(object).Assembly);
            var module = builder.DefineDynamicModule(name.Name);
            var builders = new Dictionary<string, TypeBuilder>();
            // Define builds each type once and memoizes it, and a nested type first defines its
            // enclosing type recursively, because DefineNestedType needs the enclosing
            // TypeBuilder.
            TypeBuilder Define(string fullName)
            {
                if (builders.TryGetValue(fullName, out var existing))
                {
                    return existing;
                }
                var w = wanted[fullName];
                TypeBuilder type;
                var attributes = w.Interface ? TypeAttributes.Interface | TypeAttributes.Abstract : TypeAttributes.Class;
                if (w.Parent != null)
                {
                    var parent = Define(w.Parent);
                    // The simple name is the text after the parent name and its '+', so
                    // "Outer+Inner" gives "Inner".
                    string simple = fullName.Substring(w.Parent.Length + 1);
                    type = w.ValueType
                        ? parent.DefineNestedType(simple, TypeAttributes.NestedPublic | TypeAttributes.Sealed, typeof(Enum))
                        : parent.DefineNestedType(simple, attributes | TypeAttributes.NestedPublic);
                }
                else
                {
                    type = w.ValueType
                        ? module.DefineType(fullName, TypeAttributes.Public | TypeAttributes.Sealed, typeof(Enum))
                        : module.DefineType(fullName, attributes | TypeAttributes.Public);
                }
                if (w.ValueType)
                {
                    // An enum needs exactly one instance field, named value__, with SpecialName
                    // and RTSpecialName, whose type is the underlying type, and int is used for
                    // each value type.
                    type.DefineField("value__", typeof(int), FieldAttributes.Public | FieldAttributes.SpecialName | FieldAttributes.RTSpecialName);
                }
                else if (w.Arity > 0)
                {
                    // The names T0, T1 and so on are placeholders, and only their count has to
                    // match the arity in the referencing metadata.
                    type.DefineGenericParameters(Enumerable.Range(0, w.Arity).Select(i => "T" + i).ToArray());
                }
                if (!w.Interface && !w.ValueType)
                {
                    // The public parameterless constructor gives the constructors of derived
                    // classes a base constructor to call.
                    type.DefineDefaultConstructor(MethodAttributes.Public);
                }
                // Only interfaces get methods, so classes and enums stay without members apart
                // from the constructor or value field.
                foreach (var method in w.Interface ? w.Methods : new Dictionary<string, (Type[] Parameters, Type Return)>())
                {
                    // The methods are abstract, virtual and newslot, as interface methods are, so
                    // the explicit implementations recorded by Scan find a slot to implement.
                    type.DefineMethod(method.Key, MethodAttributes.Public | MethodAttributes.Abstract | MethodAttributes.Virtual | MethodAttributes.NewSlot | MethodAttributes.HideBySig,
                        method.Value.Return, method.Value.Parameters.Select(p => p ?? typeof(object)).ToArray());
                }
                builders[fullName] = type;
                return type;
            }
            foreach (var fullName in wanted.Keys.ToList())
            {
                Define(fullName);
            }
            // Key 1 sorts top-level types before nested ones, so each enclosing type is created
            // before the types nested in it.
            foreach (var type in builders.Values.OrderByDescending(t => t.DeclaringType == null ? 1 : 0))
            {
                type.CreateType();
            }
            using var stream = new MemoryStream();
            builder.Save(stream);
            // Save leaves the stream at its end, and the position is reset so that LoadFromStream
            // reads from the start.
            stream.Position = 0;
            return context.LoadFromStream(stream);
        }

        private static void Scan(MetadataReader reader, string assemblyName, Dictionary<string, Wanted> wanted)
        {
            // A file may hold several references with the same assembly name, so every matching
            // handle is kept.
            var target = reader.AssemblyReferences.Where(h => reader.GetString(reader.GetAssemblyReference(h).Name) == assemblyName).ToList();
            if (target.Count == 0)
            {
                return;
            }
            // Memo for NameOf, including null results for type references outside the target
            // assembly.
            var names = new Dictionary<TypeReferenceHandle, string>();
            string NameOf(TypeReferenceHandle handle)
            {
                if (names.TryGetValue(handle, out var known))
                {
                    return known;
                }
                var reference = reader.GetTypeReference(handle);
                string result = null;
                // Only references scoped directly to the target assembly get a name here, and the
                // rest stay null and are ignored.
                if (reference.ResolutionScope.Kind == HandleKind.AssemblyReference && target.Contains((AssemblyReferenceHandle)reference.ResolutionScope))
                {
                    string ns = reader.GetString(reference.Namespace);
                    result = (ns.Length > 0 ? ns + "." : "") + reader.GetString(reference.Name);
                }
                else if (reference.ResolutionScope.Kind == HandleKind.TypeReference)
                {
                    // A nested reference is scoped by its enclosing type reference, and it gets a
                    // name, written reflection-style with '+', only when that parent resolves into
                    // the target.
                    string parent = NameOf((TypeReferenceHandle)reference.ResolutionScope);
                    if (parent != null)
                    {
                        result = parent + "+" + reader.GetString(reference.Name);
                        Get(result).Parent = parent;
                    }
                }
                names[handle] = result;
                return result;
            }
            Wanted Get(string fullName)
            {
                if (!wanted.TryGetValue(fullName, out var w))
                {
                    wanted[fullName] = w = new Wanted();
                    // Text after the last backtick gives the arity, so "Name`2" gives 2, while
                    // tick > 0 skips a leading backtick and a non-numeric suffix leaves arity 0.
                    int tick = fullName.LastIndexOf('`');
                    if (tick > 0 && int.TryParse(fullName.Substring(tick + 1), out int arity))
                    {
                        w.Arity = arity;
                    }
                }
                return w;
            }
            // Every type reference into the target gets an entry, whether or not any signature
            // uses it.
            foreach (var handle in reader.TypeReferences)
            {
                var fullName = NameOf(handle);
                if (fullName != null)
                {
                    Get(fullName);
                }
            }
            // The provider shares NameOf's memo and Get, so decoding marks kinds on the same
            // entries.
            var provider = new KindProvider(h => NameOf(h), n => Get(n));
            void Decode(BlobHandle blob)
            {
                try
                {
                    var decoder = new SignatureDecoder<Type, object>(provider, reader, null);
                    var blobReader = reader.GetBlobReader(blob);
                    var header = blobReader.ReadSignatureHeader();
                    // The header is only peeked to choose the decoder, and Reset rewinds because
                    // each Decode method reads the header itself.
                    blobReader.Reset();
                    // Signature kinds not listed here are not decoded.
                    switch (header.Kind)
                    {
                        case SignatureKind.Field:
                            decoder.DecodeFieldSignature(ref blobReader);
                            break;
                        case SignatureKind.Method:
                        case SignatureKind.Property:
                            decoder.DecodeMethodSignature(ref blobReader);
                            break;
                        case SignatureKind.LocalVariables:
                            decoder.DecodeLocalSignature(ref blobReader);
                            break;
                    }
                }
                catch (Exception)
                {
                }
            }
            // Field, method, property and member-reference signatures are all decoded, so every
            // value-type use of a facade type in this file is seen.
            foreach (var h in reader.FieldDefinitions) Decode(reader.GetFieldDefinition(h).Signature);
            foreach (var h in reader.MethodDefinitions) Decode(reader.GetMethodDefinition(h).Signature);
            foreach (var h in reader.PropertyDefinitions) Decode(reader.GetPropertyDefinition(h).Signature);
            foreach (var h in reader.MemberReferences) Decode(reader.GetMemberReference(h).Signature);
            // TypeSpec rows are numbered from 1, and decoding them catches facade types that
            // appear inside generic instantiations or arrays used as tokens.
            for (int row = 1; row <= reader.GetTableRowCount(TableIndex.TypeSpec); row++)
            {
                try
                {
                    var spec = reader.GetTypeSpecification(MetadataTokens.TypeSpecificationHandle(row));
                    spec.DecodeSignature(provider, null);
                }
                catch (Exception)
                {
                }
            }
            foreach (var typeHandle in reader.TypeDefinitions)
            {
                var type = reader.GetTypeDefinition(typeHandle);
                foreach (var implementation in type.GetInterfaceImplementations())
                {
                    var iface = reader.GetInterfaceImplementation(implementation).Interface;
                    // Only interfaces referenced from the target are marked, and the pattern drops
                    // null names.
                    if (iface.Kind == HandleKind.TypeReference && NameOf((TypeReferenceHandle)iface) is string ifaceName)
                    {
                        Get(ifaceName).Interface = true;
                    }
                }
                foreach (var implementation in type.GetMethodImplementations())
                {
                    var declaration = reader.GetMethodImplementation(implementation).MethodDeclaration;
                    // A declaration given as a MethodDefinition belongs to a type of this file,
                    // not to a facade type, so it is skipped.
                    if (declaration.Kind != HandleKind.MemberReference)
                    {
                        continue;
                    }
                    var member = reader.GetMemberReference((MemberReferenceHandle)declaration);
                    if (member.Parent.Kind == HandleKind.TypeReference && NameOf((TypeReferenceHandle)member.Parent) is string owner)
                    {
                        // The types come from KindProvider, so only void, bool, int and string
                        // keep their type and every other type becomes object.
                        var signature = member.DecodeMethodSignature(provider, null);
                        Get(owner).Methods[reader.GetString(member.Name)] = (signature.ParameterTypes.ToArray(), signature.ReturnType);
                    }
                }
            }
        }

        /// <summary>
        /// Marks the facade types a signature uses as value types and gives the runtime types of the
        /// primitives (other types become object: only explicitly implemented methods need them).
        /// </summary>
        private class KindProvider : ISignatureTypeProvider<Type, object>
        {
            private readonly Func<TypeReferenceHandle, string> nameOf;
            private readonly Func<string, Wanted> get;

            public KindProvider(Func<TypeReferenceHandle, string> nameOf, Func<string, Wanted> get)
            {
                this.nameOf = nameOf;
                this.get = get;
            }

            public Type GetTypeFromReference(MetadataReader reader, TypeReferenceHandle handle, byte rawTypeKind)
            {
                // rawTypeKind tells whether the signature used the class or the value-type marker,
                // and only the value-type marker sets the flag.
                if (nameOf(handle) is string name && rawTypeKind == (byte)SignatureTypeKind.ValueType)
                {
                    get(name).ValueType = true;
                }
                return typeof(object);
            }

            /// <summary>
            /// Only these four codes map to runtime types, and every other primitive becomes
            /// object.
            /// </summary>
            public Type GetPrimitiveType(PrimitiveTypeCode typeCode) => typeCode switch
            {
                PrimitiveTypeCode.Void => typeof(void),
                PrimitiveTypeCode.Boolean => typeof(bool),
                PrimitiveTypeCode.Int32 => typeof(int),
                PrimitiveTypeCode.String => typeof(string),
                _ => typeof(object),
            };

            /// <summary>
            /// The remaining shapes all collapse to object, since these results matter only for the
            /// interface method signatures built in Emit.
            /// </summary>
            public Type GetTypeFromDefinition(MetadataReader reader, TypeDefinitionHandle handle, byte rawTypeKind) => typeof(object);
            public Type GetTypeFromSpecification(MetadataReader reader, object context, TypeSpecificationHandle handle, byte rawTypeKind) => typeof(object);
            public Type GetSZArrayType(Type elementType) => typeof(object);
            public Type GetArrayType(Type elementType, ArrayShape shape) => typeof(object);
            public Type GetByReferenceType(Type elementType) => typeof(object);
            public Type GetPointerType(Type elementType) => typeof(object);
            public Type GetGenericInstantiation(Type genericType, ImmutableArray<Type> typeArguments) => typeof(object);
            public Type GetGenericTypeParameter(object context, int index) => typeof(object);
            public Type GetGenericMethodParameter(object context, int index) => typeof(object);
            public Type GetFunctionPointerType(MethodSignature<Type> signature) => typeof(object);
            /// <summary>
            /// Custom modifiers are dropped and the unmodified type is kept.
            /// </summary>
            public Type GetModifiedType(Type modifier, Type unmodifiedType, bool isRequired) => unmodifiedType;
            /// <summary>
            /// Pinned appears only in local signatures, and the element type is kept.
            /// </summary>
            public Type GetPinnedType(Type elementType) => elementType;
        }
    }
}
