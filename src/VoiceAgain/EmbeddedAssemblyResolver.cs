/*
 * Loads an assembly that is stored as a manifest resource of the executing assembly. The resource
 * name is the assembly's simple name followed by '&'. The static constructor registers both
 * resolve handlers and then loads that name, which OnAssemblyResolve satisfies by passing the
 * resource stream through VerifyExecutingAssembly and loading the returned bytes.
 * OnResourceResolve answers resource lookups from that loaded assembly.
 */
namespace VoiceAgain

{
  using System;
  using System.Reflection;
  using A;

  internal sealed class EmbeddedAssemblyResolver

  {
    private static readonly Assembly resourceAssembly;



    static EmbeddedAssemblyResolver()

    {
      AppDomain.CurrentDomain.ResourceResolve += OnResourceResolve;

      // Both handlers are registered before the Assembly.Load call below, so that load can be
      // satisfied by OnAssemblyResolve.
      AppDomain.CurrentDomain.AssemblyResolve += OnAssemblyResolve;

      Assembly executingAssembly = Assembly.GetExecutingAssembly();

      string str = GetResourceName(executingAssembly);

      resourceAssembly = Assembly.Load(str);
    }



    public EmbeddedAssemblyResolver()
    {
    }



    /// <summary>
    /// The body is empty; calling it forces the static constructor, and with it the handler
    /// registration, to run once.
    /// </summary>
    internal static void Initialize()
    {
    }



    private static Assembly OnAssemblyResolve(object sender, ResolveEventArgs args)

    {
      Assembly executingAssembly = Assembly.GetExecutingAssembly();

      string str = GetResourceName(executingAssembly);



      if (args.Name.StartsWith(str))
      {
        System.IO.Stream manifestResourceStream = executingAssembly.GetManifestResourceStream(str);

        byte[] bytes = ZalriDor.Toe.SteeltoeNative.VerifyExecutingAssembly(97L, manifestResourceStream);

        return Assembly.Load(bytes);
      }



      return null;
    }



    private static string GetResourceName(Assembly assembly)

    {
      string str = assembly.FullName;

      int length = str.IndexOf(',');

      if (length >= 0)
      {
        str = str.Substring(0, length);
      }



      return str + '&';
    }



    /// <summary>
    /// Returns the loaded resource assembly only when one of its manifest resource names equals the
    /// requested name; in every other case, including when nothing was loaded, it returns null.
    /// </summary>
    private static Assembly OnResourceResolve(object sender, ResolveEventArgs args)

    {
      if (resourceAssembly != null)

      {
        string[] manifestResourceNames = resourceAssembly.GetManifestResourceNames();

        foreach (string str in manifestResourceNames)
        {
          if (str == args.Name)
          {
            return resourceAssembly;
          }
        }

        return null;
      }

      return resourceAssembly;

    }

  }

}
