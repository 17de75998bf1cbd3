namespace ProxyChecker.Enumerations
{
    /// <summary>
    /// Уровень анонимности прокси; значение по умолчанию - неизвестен
    /// </summary>
    public enum anonymity_level
    {
        unknown,
        transparent,
        anonymous,
        elite
    }
}
