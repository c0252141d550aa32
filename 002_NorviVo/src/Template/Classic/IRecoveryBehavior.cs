namespace NorviVo.Template.Classic
{
    /// <summary>
    /// Told when the game system starts and ends replaying a saved path.
    /// </summary>
    public interface IRecoveryBehavior
    {
        void OnStartRecovery();
        void OnEndRecovery();
    }
}
