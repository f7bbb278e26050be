# 游戏服务器/CDN 替身的文件夹 stubs/cdn：把编译好的 GameData 打包成 common/data/Effect.unity3d，
# 再写出 ver.html，每行一个文件：路径 md5 大小
import hashlib, os, sys, zipfile

cdn = os.path.join(os.path.dirname(os.path.abspath(__file__)), "..", "cdn")
bundle = os.path.join(cdn, "common", "data", "Effect.unity3d")
os.makedirs(os.path.dirname(bundle), exist_ok=True)
with zipfile.ZipFile(bundle, "w") as z:
    z.write(sys.argv[1], "Assembly-CSharp.bytes")
lines = []
for folder, _, files in os.walk(os.path.join(cdn, "common")):
    for f in files:
        data = open(os.path.join(folder, f), "rb").read()
        path = os.path.relpath(os.path.join(folder, f), cdn).replace(os.sep, "/")
        lines.append("%s %s %d\n" % (path, hashlib.md5(data).hexdigest(), len(data)))
with open(os.path.join(cdn, "ver.html"), "w") as ver:
    ver.writelines(sorted(lines))
