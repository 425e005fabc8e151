/*
 * Holds a 32-bit flag set in one integer. on, off and toggle change the flags and return the new
 * value, and has tests them.
 */
using FrameWork;
using System;
using UnityEngine;

namespace FrameWork
{
public class Bits
{
   private Int32 m_Value;

   public Bits() : this(0) { }
   public Bits(Int32 mask) { m_Value = mask; }
   public Int32 value { get { return m_Value; } }

   public void clear() { m_Value = 0; }
   public Int32 on(Int32 mask) { return m_Value |= mask; }
   public Int32 off(Int32 mask) { return m_Value &= ~mask; }
   public Int32 toggle(Int32 mask) { return m_Value ^= mask; }
   /// <summary>
   /// True only when every bit of mask is set, so has(0) is always true.
   /// </summary>
   public Boolean has(Int32 mask) { return ((m_Value & mask) == mask); }
}
}
