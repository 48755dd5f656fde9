using System.Management;

namespace ModulConst
{
    /// <summary>
    ///              Класс информации о параметрах системы на которой запущен клиентский компонент
    /// </summary>
    /// 
    public class ClassSystemInform
    {

    }

 }
