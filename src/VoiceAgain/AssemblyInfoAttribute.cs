/*
 * Declares an internal attribute whose constructor takes one string and discards it.
 */
namespace VoiceAgain {

  using System;
  internal class AssemblyInfoAttribute : Attribute {

    public AssemblyInfoAttribute(System.String str){}
  }
}
