namespace App.Model.Master {
    /// <summary>
    /// 抽選対象(ratio の重みで選ばれる)
    /// </summary>
    public interface ILotable {
        int ratio { get; }
    }
}
