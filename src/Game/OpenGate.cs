/*
 * Implements the command interface with an execute method that does nothing.
 */
namespace Game
{
    using FrameWork;
    using System.Runtime.CompilerServices;
    using UnityEngine;
    
    public class OpenGate : ICommand
    {
        public void execute(params object[] paramList)
        {
        }
    }
}
