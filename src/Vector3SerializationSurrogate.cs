/*
 * Serializes a Vector3 for .NET formatters as three floats named x, y and z and rebuilds it from
 * them, once registered with a surrogate selector. Vector3 is a struct, so SetObjectData fills a
 * copy and returns it.
 */
using System;
using System.Runtime.Serialization;
using UnityEngine;

public class Vector3SerializationSurrogate  : ISerializationSurrogate
{
  public void GetObjectData(System.Object obj,
    SerializationInfo info, StreamingContext context)
  {

      Vector3 v3 = (Vector3)obj;
      info.AddValue("x", v3.x);
      info.AddValue("y", v3.y);
      info.AddValue("z", v3.z);
  }

  public System.Object SetObjectData(System.Object obj,
    SerializationInfo info, StreamingContext context,
    ISurrogateSelector selector)
  {

      Vector3 v3 = (Vector3)obj;
      v3.x = (float) info.GetValue("x", typeof(float));
      v3.y = (float) info.GetValue("y", typeof(float));
      v3.z = (float) info.GetValue("z", typeof(float));
      return v3;
  }
}
