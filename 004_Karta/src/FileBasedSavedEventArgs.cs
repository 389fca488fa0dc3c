/*
 * Event arguments that carry the file-based object passed to the constructor, exposed read-only.
 */
using System;

namespace Karta
{
public class FileBasedSavedEventArgs : EventArgs
 {
private readonly IFileBased fileBased;

public FileBasedSavedEventArgs(IFileBased fileBased)
 {
this.fileBased = fileBased;
}
public IFileBased FileBased
 {
get
 {
return fileBased;
}
}
}

}
