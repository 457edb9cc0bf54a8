/*
 * Makes sure a folder under the application's base directory exists and is empty. If the folder
 * exists, its files and subfolders are deleted; otherwise it is created.
 */
using System;
using System.IO;

namespace Scada.Extension
{
    public static class DirectoryHelper
    {
        /// <summary>
        /// 在指定的相对文件夹路径创建或清空文件夹
        /// </summary>
        /// <param name="relativeFolderPath">相对于程序基目录的文件夹路径</param>
        public static void CreateOrClearTempFolder(string relativeFolderPath)
        {
            try
            {
                // 将相对路径组合成完整路径
                string folderPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, relativeFolderPath);

                if (Directory.Exists(folderPath))
                {
                    // 清空文件夹内容
                    DirectoryInfo directoryInfo = new DirectoryInfo(folderPath);

                    // 删除文件
                    foreach (FileInfo file in directoryInfo.GetFiles())
                    {
                        file.Delete();
                    }

                    // 删除子文件夹
                    foreach (DirectoryInfo subDir in directoryInfo.GetDirectories())
                    {
                        subDir.Delete(true); // true 表示递归删除子文件夹及其内容
                    }
                }
                else
                {
                    // 创建文件夹
                    Directory.CreateDirectory(folderPath);
                }

                Console.WriteLine($"'{relativeFolderPath}' 文件夹已创建或清空.");
            }
            catch (Exception ex)
            {
                // Errors are only printed, never rethrown, so a failed delete can leave the folder
                // partly cleared without the caller being able to tell.
                Console.WriteLine("发生错误: " + ex.Message);
            }
        }
    }
}
