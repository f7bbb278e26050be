/// <summary>
/// Runs a load action and passes this task to a completion handler when loading reports done.
/// </summary>
public class LoadTask {
	private System.Action<System.Action> loadfun;
	private System.Action<LoadTask> overfun;
	public LoadTask(System.Action<System.Action> _loadfun ,System.Action<LoadTask> _overfun)
	{
		loadfun=_loadfun;
		overfun=_overfun;
	}
	public void Load()
	{
		// The handler runs once per call of this callback, never if loadfun skips it.
		loadfun(()=>{ overfun(this);});
	}
}
