namespace Valtenor.Common.FileSystem
{
    using System;

    /// <summary>
    /// Runs outside programs (e.g. Osmosis) and waits for them to finish.
    /// </summary>
    public interface IProgramRunner
    {
        /// <summary>
        /// Runs the program and waits until it exits.
        /// </summary>
        /// <param name="programFileName">The program to run.</param>
        /// <param name="arguments">The command line arguments.</param>
        /// <param name="workingDirectory">The working directory, or null for the current one.</param>
        /// <param name="outputLineReceived">Receives each line the program writes to its standard output or
        /// error; may be null.</param>
        /// <returns>The exit code of the program.</returns>
        int RunProgram(string programFileName, string arguments, string workingDirectory, Action<string> outputLineReceived);
    }
}
