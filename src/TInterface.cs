using Dorvitec.TIDataAccess;

namespace Dorvitec.TInterface {
    /// <summary>
    /// A screen that the ERP shell loads; the shell hands it the running application.
    /// </summary>
    public interface IMyModule {
        IMyApplication MyApplication { get; set; }
    }

    /// <summary>
    /// What the ERP shell offers a module: the database and the logged-in operator's name.
    /// </summary>
    public interface IMyApplication {
        IDataAccess DataAccess { get; }
        string User { get; }
    }
}
